/*
 * Unity property attribute holding a help-box message, a kind from its own nested enum and a space
 * value; fields a constructor doesn't set keep the defaults empty, None and 45.
 */
using UnityEngine;
public class HelpBoxUtility : PropertyAttribute
{
	public int space = 45;
	public string message = string.Empty;
	public MessageType type = MessageType.None;

	public HelpBoxUtility(string m)
	{
		message = m;
		type = MessageType.None;
	}

	public HelpBoxUtility(string m, MessageType t)
	{
		message = m;
		type = t;
	}

	public HelpBoxUtility(string m, MessageType t, int space)
	{
		message = m;
		type = t;
		this.space = space;
	}


	public enum MessageType
	{
		None, Info, Warning, Error
	}
}
