/*
 * Supplies the Socrates logout overrides on top of SocratesWS, with its own error offset and
 * summaries. Enabling and error checks come from the base.
 */
using TellaDor.Services;
using TellaDor.Constants;
using TellaDor.IO;
using System;

public class SocratesLogoutWS: SocratesWS
{
    #region Constructors
	public SocratesLogoutWS():base()
	{
	}


	public  SocratesLogoutWS(System.Action<WSResult> responseTarget):base(responseTarget)
	{
	}
    #endregion 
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
    	// WSResult stores -1 as 1, which SocratesWS.IsError counts as an error.
    	return new WSResult(-1, this);
        }

    protected override string RequestSummary()
    {
        return "";
    }

    protected override string ResponseSummary()
    {
         return "SESSION XXXX";
    }

    protected override int ErrorOffset()
    {
        return 5500;
    }
}
