/*
 * Exception that passes its message string to System.Exception unchanged.
 */
using System;

public class SMKWrongXMLException: System.Exception
	{
		public SMKWrongXMLException(string s): base(s)
		{

		}
	}
