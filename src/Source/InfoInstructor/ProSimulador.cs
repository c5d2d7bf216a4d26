/*
 * Declares cdecl entry points in the native WebServices/ProSimuladorCOM library; sendSOAPMessage
 * returns an unmanaged pointer that the caller must marshal, and sendLog returns nothing.
 */
using TellaDor.Log;
using TellaDor.Devices;
using TellaDor.Exceptions;
using System;
using System.Runtime.InteropServices;

public class ProSimulador
{
#region ProSimulador Communications
	[DllImport("WebServices/ProSimuladorCOM", CallingConvention = CallingConvention.Cdecl)]
	public static extern IntPtr sendSOAPMessage(string request);

    [DllImport("WebServices/ProSimuladorCOM", CallingConvention = CallingConvention.Cdecl)]
	public static extern void sendLog(string serialNumber, string hwid, string title, string message, string timeStamp, string tag);
#endregion
}
