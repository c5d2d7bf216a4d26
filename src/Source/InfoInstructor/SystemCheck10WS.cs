/*
 * SystemCheckWS variant whose Request passes 10 as memorySize, not as model, so Check calls
 * Authorize with the configured product id and memory size 10; it stores that result and returns
 * the placeholder.
 */
using System;
using TellaDor.Log;
using TellaDor.Exceptions;
using TellaDor.IO;
using TellaDor.Devices;
using TellaDor.Constants;
using TellaDor.Configuration;

public class SystemCheck10WS: SystemCheckWS
{
	public SystemCheck10WS(IConfiguration configuration, ErrorResolver errorresolver) : base(configuration, errorresolver)
	{
	}

	public  SystemCheck10WS(System.Action<WSResult> responseTarget) : base(responseTarget)
	{}

    protected override string GetFakeResponseKey()
    {
        return "";
    }
    protected override string GetFakeRequestKey()
    {
        return "";
    }
    protected override string Request(string request)
    {
        SystemCheckDLL.authStruct systemResult = systemcheck.CheckSimulatorInstallation(10);        
        SetInitialChecking(systemResult);
        return "<Empty/>";
    }
}
