/*
 * Runs the Socrates session-begin call. The request goes through
 * InteropService.ConnectionManager.Call. ReadResponse parses the reply as a
 * SessionBeginResponseMessage, turns its textual ReturnCode into the WSResult code and attaches
 * the message held by AuthenticationWebServices.
 */
using TellaDor.Services;
using TellaDor.Constants;
using TellaDor.IO;
using System;

public class SocratesSessionBeginWS: SocratesWS
{
	public  SocratesSessionBeginWS():base()
	{
	}


	public  SocratesSessionBeginWS(System.Action<WSResult> responseTarget)
    :base(responseTarget)
	{
	}

    protected override string GetFakeRequestKey()
    {
        return "fakeBeginRequest";
    }

    protected override string GetFakeResponseKey()
    {
        return "fakeBeginResponse";
    }

    public SessionBeginRequestMessage RequestMessage { get; set; }
	protected override string WriteRequest()
	{
		return "";
	}		

    protected override string Request(string request)
    {
        return InteropService.ConnectionManager.Call(request);
    }
		
    protected override WSResult ReadResponse(string response)
	{
		SessionBeginResponseMessage responseMessage = XMLUtils.ParseMessage<SessionBeginResponseMessage>(response);
        int returnCode;
        // A non-numeric or missing ReturnCode falls back to -1. WSResult stores it as 1, so the
        // result counts as an error under SocratesWS.IsError.
        if (!int.TryParse(responseMessage.ReturnCode, out returnCode))
        {
            returnCode = -1;
        }
        WSResult result = new WSResult(returnCode, this);
        // The message comes from shared AuthenticationWebServices state, not from the parsed
        // reply.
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
        return 5200;
    }
}
