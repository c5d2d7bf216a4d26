/*
 * Socrates web-service step whose key, request-writing and request hooks all return empty strings,
 * so its outcome comes only from ReadResponse; its summaries are empty too.
 */
using TellaDor.Constants;
using TellaDor.IO;
using System;

public class SocratesSaveStudentPictureWS: SocratesWS
{
	public  SocratesSaveStudentPictureWS():base()
	{
	}


	public  SocratesSaveStudentPictureWS(System.Action<WSResult> responseTarget)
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
        return "";
    }		

    protected override string Request(string request)
    {
        return "";
    }
		
    protected override WSResult ReadResponse(string response)
	{
        // Code -1 counts as an error, since SocratesWS.IsError returns true for every code; the
        // message comes from AuthenticationWebServices.
        int returnCode = -1;
        WSResult result = new WSResult(returnCode, this);
        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());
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

    /// <summary>
    /// 5400 here, against 5100 in SystemCheckWS.
    /// </summary>
    protected override int ErrorOffset()
    {
        return 5400;
    }
}
