/*
 * Runs the same login exchange as SocratesLoginWS, inheriting its request serialization, transport
 * and response parsing, and overriding only the fake keys and the error offset.
 */
using TellaDor.Services;
using TellaDor.Constants;
using TellaDor.IO;
using System;

public class SocratesInitialLoginWS: SocratesLoginWS
{
	public  SocratesInitialLoginWS():base()
	{
	}


	public  SocratesInitialLoginWS(System.Action<WSResult> responseTarget)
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

    protected override int ErrorOffset()
    {
        return 5400;
    }
}
