// Stand-in for Unity (UnityEngine): the immediate-mode GUI. It draws nothing; "was it clicked" answers false and values pass through.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public string name { get; set; } = string.Empty;
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }

        /// <summary>Height of a line of text: the built-in font's 13 px when no size is set, with the usual 1.15 leading.</summary>
        public float lineHeight => MathF.Round((fontSize > 0 ? fontSize : 13) * 1.15f);
    }

    public sealed class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

        public GUISkin()
        {
            box = new GUIStyle { name = "box" };
            label = new GUIStyle { name = "label" };
        }

        public GUIStyle box { get => styles["box"]; set => styles["box"] = value; }
        public GUIStyle label { get => styles["label"]; set => styles["label"] = value; }

        /// <summary>The style of that name; an unknown name gets a new empty style (Unity logs a warning and answers its error style).</summary>
        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.TryGetValue(styleName, out var style))
                styles[styleName] = style = new GUIStyle { name = styleName };
            return style;
        }
    }

    public sealed class GUILayoutOption
    {
        internal enum Type { Width, Height, MaxHeight }

        internal GUILayoutOption(Type type, float value) { kind = type; this.value = value; }

        internal Type kind { get; }
        internal float value { get; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_Skin;

        public static GUISkin skin { get => s_Skin ??= new GUISkin(); set => s_Skin = value; }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;

        public static bool Button(Rect position, string text) => false;

        /// <summary>Runs the window's contents (which draw nothing) and answers the window rect unmoved.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func?.Invoke(id);
            return clientRect;
        }

        /// <summary>Nothing is dragged: no pointer acts on the IMGUI.</summary>
        public static void DragWindow() { }
    }

    public static class GUILayoutUtility
    {
        /// <summary>Unity's placeholder rect of a layout pass (0, 0, 1, 1): nothing is laid out here.</summary>
        public static Rect GetLastRect() => new Rect(0f, 0f, 1f, 1f);
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption(GUILayoutOption.Type.Width, width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption(GUILayoutOption.Type.Height, height);
        public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption(GUILayoutOption.Type.MaxHeight, maxHeight);

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        /// <summary>Runs the window's contents (which draw nothing) and answers the window rect unmoved.</summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
            => GUI.Window(id, screenRect, func, text);

        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
        public static void EndArea() { }
        public static void Space(float pixels) { }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => selected;

        /// <summary>The value, kept within the slider's range as Unity's slider does.</summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
            => Math.Clamp(value, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
    }
}
