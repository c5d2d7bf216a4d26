/*
 * Adapts InitialChecker's simulator authorization to the WS request/response cycle. Request runs
 * the check, in a thread since CallInThread is true, stores the authStruct under a lock and
 * returns only the placeholder "<Empty/>". ReadResponse later reads that stored struct and turns
 * its code and message into a WSResult. Any nonzero code is an error, and GetError resolves the
 * details through the ErrorResolver in group 7, the same group InitialChecker uses for its
 * SMKExceptions.
 */
using System;
using TellaDor.Log;
using TellaDor.Exceptions;
using TellaDor.Devices;
using TellaDor.Constants;
using TellaDor.IO;
using SystemCheckDLL;
using TellaDor.Configuration;

public class SystemCheckWS: WS
{
	protected InitialChecker systemcheck;
	protected TellaDor.Configuration.IConfiguration configuration;
	protected TellaDor.Exceptions.ErrorResolver errorresolver;

	/// <summary>
	/// Written by Request and read by ReadResponse, possibly on different threads, so access goes
	/// through the locked accessors below.
	/// </summary>
	protected authStruct m_InitialChecking;

    public SystemCheckWS(IConfiguration configuration, ErrorResolver errorresolver)
		:base()
    {
        this.configuration = configuration;
        // Can throw SMKException(7, 1) when SystemCheck creation fails.
        this.systemcheck = new InitialChecker(configuration);
        this.errorresolver = errorresolver;
    }

    public  SystemCheckWS(System.Action<WSResult> responseTarget) : base(responseTarget)
	{}

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
    {
        return true;
    }

    public override bool IsError(int errorCode)
    {
        return (errorCode != 0);
    }
    protected void GetErrorAux(ErrorDescriptor error, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        groupErrorCode = error.GroupCode.ToString();
        errorCode = error.ErrorCode.ToString();
        errorMessage = error.ErrorMessage;
        hasToInterrupt = error.MustInterrupExecution;
    }

    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        groupErrorCode = 7.ToString();
        errorCode = internalErrorCode.ToString();
        ErrorDescriptor error = errorresolver.GetErrorDescriptor(7, internalErrorCode, internalErrorMessage);
        // The final out values come from the resolver's descriptor and replace the group and code
        // set above.
        GetErrorAux(error, out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);
    }

    protected override string GetFakeResponseKey()
    {
        return string.Empty;
    }

    protected override string GetFakeRequestKey()
    {
        return string.Empty;
    }

    protected override string WriteRequest()
    {
        return "<Empty/>";
    }

    protected override bool CallInThread()
    {
        return true;
    }

    protected override string Request(string request)
    {
        // The no-argument overload passes memorySize -1, so Authorize is called with the product
        // id only.
        authStruct systemResult = systemcheck.CheckSimulatorInstallation();
        SetInitialChecking(systemResult);
        
        return "<Empty/>";
    }

    protected override WSResult ReadResponse(string response)
    {
        // Must run after Request has stored a result; the response string itself is ignored.
        authStruct systemResult = GetInitialChecking();      
        WSResult result = new WSResult(systemResult.result, systemResult.message, this);
        return result;        
    }

    protected override string RequestSummary()
    {
        return string.Empty;
    }

    protected override string ResponseSummary()
    {
        return string.Empty;
    }

    protected override int ErrorOffset()
    {
        return 5100;
    }
    /// <summary>
    /// Locks on this instance, the same lock GetInitialChecking takes.
    /// </summary>
    protected void SetInitialChecking(authStruct initialChecking)
    {
        lock (this)
        {
            m_InitialChecking = initialChecking;
        }
    }

    protected authStruct GetInitialChecking()
    {
        authStruct toret;
        lock (this)
        {
            toret = m_InitialChecking;
        }
        return toret;
    }
}
