/*
 * Abstract base for the Socrates login, session and logout calls, setting how they are enabled and
 * judged. They run only at web-service level 2 or above, so level 2 enables them while DynAdvert
 * calls, which need 3, stay off.
 */
using TellaDor.Services;
using TellaDor.Constants;
using TellaDor.IO;
using System;

public abstract class SocratesWS: WS
{
	public SocratesWS():base()
	{
	}

	public SocratesWS(System.Action<WSResult> responseTarget):base(responseTarget)
	{}

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
	{
        return (GetEnableWebServicesLevel() >= 2);
    }

    public override bool IsError(int errorCode)
    {
        // Any nonzero code is an error; since WSResult drops the sign, -1 arrives here as 1.
        return (errorCode != 0);
    }

    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        // Error details stay empty and no interrupt is requested, whatever code is passed in.
        groupErrorCode = string.Empty;
        errorCode = string.Empty;
        errorMessage = string.Empty;
        hasToInterrupt = false;
    }

    protected override bool CallInThread()
    {
        return true;
    }
}
