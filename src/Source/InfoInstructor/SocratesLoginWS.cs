/*
 * Performs a Socrates login call. The caller sets RequestMessage, and WriteRequest serializes it
 * with XMLUtils. The connection manager carries the request, and ReadResponse parses a
 * LoginResponse whose ReturnCode becomes the WSResult code.
 */
using TellaDor.Services;
using TellaDor.Constants;
using TellaDor.IO;
using System;

public class SocratesLoginWS: SocratesWS
{
	/// <summary>
	/// Must be assigned before the call runs; when null, WriteRequest sends no serialized message.
	/// </summary>
	public LoginRequest RequestMessage;

	public  SocratesLoginWS():base()
	{
	}


	public  SocratesLoginWS(System.Action<WSResult> responseTarget)
    :base(responseTarget)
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

	protected override string WriteRequest()
	{
        if (RequestMessage != null)
        {
            return XMLUtils.ConvertToString(RequestMessage);
        }
        return "";
	}		

    protected override string Request(string request)
    {
        return InteropService.ConnectionManager.Call(request);
    }
		
    protected override WSResult ReadResponse(string response)
	{
		LoginResponse responseMessage = XMLUtils.ParseMessage<LoginResponse>(response);
        int returnCode;
        // ReturnCode arrives as text. A missing or non-numeric value falls back to -1, which
        // WSResult stores as 1 and SocratesWS.IsError reports as an error.
        if (!int.TryParse(responseMessage.ReturnCode, out returnCode))
        {
            returnCode = -1;
        }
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
        return "CACAFUTI RESPOSE";

    }

    protected override int ErrorOffset()
    {
        return 5100;
    }
}
