/*
 * Splits a time in seconds into sprite names, one for each digit, or into display strings. Minutes
 * come from the remainder after whole hours, and seconds from the remainder after whole minutes.
 */
using UnityEngine;
public static class TimeUtils
{
    public static void GetSpritesNameForTime(float time, out string tenMinutes, out string unitMinutes, out string tenSeconds, out string unitSeconds, string prefix = "IG_")
    {
        // For 3725 s this gives minutes=2 and seconds=5, so the names are
        // "IG_0","IG_2","IG_0","IG_5". Whole hours are dropped.
        int minutes = Mathf.FloorToInt((time % 3600) / 60);
		int seconds = Mathf.FloorToInt(time % 60);

		tenMinutes = prefix + (minutes / 10).ToString();
        unitMinutes = prefix + (minutes % 10).ToString();
        tenSeconds = prefix + (seconds / 10).ToString();
        unitSeconds = prefix + (seconds % 10).ToString();
    }
	public static void GetSpritesNameForTimeAsHHMM(float time, out string tenHours, out string unitHours, out string tenMinutes, out string unitMinutes, string prefix = "TP_n")
	{
		// Hours are not wrapped, so 100 h gives tenHours "TP_n10".
		int hours = Mathf.FloorToInt(time / 3600);
		int minutes = Mathf.FloorToInt((time % 3600) / 60);

		tenMinutes = prefix + (minutes / 10).ToString();
		unitMinutes = prefix + (minutes % 10).ToString();
		tenHours = prefix + (hours / 10).ToString();
		unitHours = prefix + (hours % 10).ToString();
	}
	public static string GetTimeAsHMSString(float m_Time)
	{
		string horaString = "";

		int hours = Mathf.FloorToInt(m_Time / 3600);
		int minutes = Mathf.FloorToInt((m_Time % 3600)/ 60);
		int seconds = Mathf.FloorToInt(m_Time % 60);

		// 3725 s gives "1:2:05". The hour part appears only when it is above zero, minutes are
		// never padded, and seconds are always two digits.
		horaString += hours > 0 ?  hours.ToString() + ":" : "";
		horaString += minutes.ToString() + ":";
		horaString += seconds > 9 ? seconds.ToString() : "0" + seconds.ToString();
		return horaString;
	}

	public static string GetTimeAsMMSString(float m_Time)
	{
		string horaString = "";

		int minutes = Mathf.FloorToInt((m_Time % 3600) / 60);
		int seconds = Mathf.FloorToInt(m_Time % 60);

		// Both parts are padded to two digits, and hours are dropped: 3725 s gives "02:05".
		horaString += string.Format("{0:00}", minutes) + ":";
		horaString += string.Format("{0:00}", seconds);
		return horaString;
	}
}
