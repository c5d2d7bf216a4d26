/*
 * Immediate-mode GUILayout helpers for editing values at runtime, called from OnGUI every frame.
 * Each Print method draws controls for one value and returns the possibly edited value through an
 * out parameter, so callers pass the current value in and store the result back each frame. The
 * vector and color helpers build on PrintSlider or PrintIncrementalButtons, one component per row,
 * and the Rect helpers turn screen fractions into pixels.
 */
using UnityEngine;
public class RuntimeOnGUIUtils
{
	public static Rect GenerateAreaRectByScreenPercentages(float xPos, float yPos, float width, float height)
	{
		// Arguments are fractions of the current screen, so xPos 0.25 on a 1920-pixel-wide screen
		// gives x = 480.
		return new Rect(Screen.width * xPos, Screen.height * yPos, ScreenWidthPixelsByPercentage(width),
			ScreenHeightPixelsByPercentage(height));
	}
	public static float ScreenWidthPixelsByPercentage(float percentage)
	{
		return Screen.width * percentage;
	}
	public static float ScreenHeightPixelsByPercentage(float percentage)
	{
		return Screen.height * percentage;
	}
	public static void PrintVector3Buttons(string title, Vector3 value, Vector3 delta, out Vector3 outValue)
	{
		Vector3 vector = new Vector3();
		PrintIncrementalButtons(title + " X", value.x, delta.x, out vector.x);
		PrintIncrementalButtons(title + " Y", value.y, delta.y, out vector.y);
		PrintIncrementalButtons(title + " Z", value.z, delta.z, out vector.z);
		outValue = vector;
	}
	public static void PrintIncrementalButtons(string title, float value, float delta, out float outValue)
	{
		GUILayout.BeginHorizontal(GUI.skin.box);
		GUILayout.Label(title, GUILayout.Width(150f));
		PrintModificableAttributeButton(value, "-", -1f * delta, out outValue);
		// The + button starts from the result of the - button, so each button press changes the
		// value by one delta. For example, value 1 and delta 0.1 with + pressed gives 1.1.
		PrintModificableAttributeButton(outValue, "+", delta, out outValue);
		GUILayout.Label(outValue.ToString("0.00"), GUILayout.Width(50f));
		GUILayout.EndHorizontal();
	}
	public static void PrintModificableAttributeButton(float value, string buttonLabel, float modification,
		out float outValue)
	{
		GUILayout.BeginHorizontal(GUI.skin.box);
		outValue = value;
		// GUILayout.Button reports true only in the event that completes the click, so the
		// modification is added once per click.
		if (GUILayout.Button(buttonLabel)) outValue += modification;
		GUILayout.EndHorizontal();
	}
	public static void PrintIncrementalSlider(string title, float value, float delta, out float outValue,
		string format = "0.00", float width = 100f)
	{
		// The slider range is centred on the current value and moves with it. Value 5 with delta 1
		// gives a range of 4 to 6, and dragging to 6 makes the next frame's range 5 to 7.
		PrintSlider(title, value, value - delta, value + delta, out outValue, format, width);
	}
	public static void PrintBool(string title, bool value, out bool outValue, float space = 150f)
	{
		GUILayout.BeginHorizontal(GUI.skin.box);
		GUILayout.Space(space);
		var newValue = GUILayout.Toggle(value, title, GUILayout.Width(100f));
		GUILayout.EndHorizontal();
		outValue = newValue;
	}
	public static void PrintTitle(string title, TextAnchor alignment = TextAnchor.UpperLeft, float space = 25f,
		float width = 500f)
	{
		PrintColoredTitle(title, Color.white, alignment, space, width);
	}
	public static void PrintColoredTitle(string title, Color color, TextAnchor alignment = TextAnchor.UpperLeft,
		float space = 25f, float width = 500f)
	{
		// Alignment and color are saved and restored afterwards, so this title's styling does not
		// carry over to later labels that share the skin.
		var alignmentBackup = GUI.skin.label.alignment;
		var colorBackup = GUI.color;
		GUI.skin.label.alignment = alignment;
		GUI.color = color;
		GUILayout.BeginVertical(GUI.skin.box);
		GUILayout.Space(space);
		GUILayout.Label(title, GUILayout.Width(width));
		GUILayout.EndVertical();
		GUI.skin.label.alignment = alignmentBackup;
		GUI.color = colorBackup;
	}
	public static void PrintVector3Slider(string title, Vector3 value, Vector3 minValue, Vector3 maxValue,
		out Vector3 outValue)
	{
		Vector3 vector = new Vector3();
		PrintSlider(title + " X", value.x, minValue.x, maxValue.x, out vector.x);
		PrintSlider(title + " Y", value.y, minValue.y, maxValue.y, out vector.y);
		PrintSlider(title + " Z", value.z, minValue.z, maxValue.z, out vector.z);
		outValue = vector;
	}
	public static void PrintVector4Slider(string title, Vector4 value, Vector4 minValue, Vector4 maxValue,
		out Vector4 outValue)
	{
		Vector4 vector = new Vector4();
		PrintSlider(title + " X", value.x, minValue.x, maxValue.x, out vector.x);
		PrintSlider(title + " Y", value.y, minValue.y, maxValue.y, out vector.y);
		PrintSlider(title + " Z", value.z, minValue.z, maxValue.z, out vector.z);
		PrintSlider(title + " W", value.w, minValue.w, maxValue.w, out vector.w);
		outValue = vector;
	}
	public static void PrintColor(string title, Color value, out Color outValue)
	{
		// Starting from value keeps the alpha channel, which gets no slider.
		Color color = value;
		GUI.backgroundColor = Color.red;
		PrintSlider(title + " R", value.r, 0f, 1f, out color.r);
		GUI.backgroundColor = Color.green;
		PrintSlider(title + " G", value.g, 0f, 1f, out color.g);
		GUI.backgroundColor = Color.blue;
		PrintSlider(title + " B", value.b, 0f, 1f, out color.b);
		GUI.backgroundColor = Color.white;
		outValue = color;
	}
	public static void PrintSlider(string title, float value, float minValue, float maxValue, out float outValue,
		string format = "0.00", float width = 100f)
	{
		GUILayout.BeginHorizontal(GUI.skin.box);
		GUILayout.Label(title, GUILayout.Width(150f));
		float num = GUILayout.HorizontalSlider(value, minValue, maxValue, GUILayout.Width(width));
		string text = GUILayout.TextField(num.ToString(format), GUILayout.Width(50f));
		GUILayout.EndHorizontal();
		// The text field starts each frame from the slider's value, so typed text takes effect
		// only through this parse. When parsing fails, TryParse sets outValue to 0, so an empty
		// field yields zero.
		float.TryParse(text, out outValue);
	}
}
