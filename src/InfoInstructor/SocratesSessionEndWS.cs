/*
 * Defines the Socrates session-end call on top of SocratesWS. The request goes through
 * InteropService.ConnectionManager.Call. ReadResponse builds the WSResult from a fixed code and
 * takes its message from AuthenticationWebServices.GetReturnMessage().
 */
using TellaDor.Services;
using TellaDor.Constants;
using TellaDor.IO;
using System;

public class SocratesSessionEndWS: SocratesWS
{
	public SocratesSessionEndWS():base()
	{
	}


	public  SocratesSessionEndWS(System.Action<WSResult> responseTarget):base(responseTarget)
	{
	}

    protected override string GetFakeRequestKey()
    {
        return "";
    }

    protected override string GetFakeResponseKey()
    {
        return "";
    }

    public SessionEndRequestMessage RequestMessage { get; set; }

    protected override string WriteRequest()
    {
           return "";
    }

    /// <summary>
    /// Passes the request string to the shared connection manager and returns its reply unchanged,
    /// for ReadResponse to use.
    /// </summary>
    protected override string Request(string request)
    {
        return InteropService.ConnectionManager.Call(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        int returnCode = -1;
        // WSResult stores the absolute value, so -1 becomes 1. SocratesWS.IsError counts that as
        // an error because it is nonzero.
        WSResult result = new WSResult(returnCode, this);
        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());
        return result;        
    }

    protected override string RequestSummary()
    {
        return "";
    }

    protected override string ResponseSummary()
    {
        return "";
    }

    protected override int ErrorOffset()
    {
        return 5300;
    }
}
