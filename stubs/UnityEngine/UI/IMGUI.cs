// Stand-in for Unity (UnityEngine): the immediate-mode GUI. It draws nothing; a control answers what the user
// (UnityEngine.StandIn.GUIUser, the host's part) gave it for this frame, and values pass through otherwise.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.StandIn;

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

        public static bool Button(Rect position, string text) => GUIUser.Take(text, position);

        /// <summary>Runs the window's contents (which draw nothing) and answers the window rect unmoved.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            (string outer, string label) = (GUIUser.window, GUIUser.lastLabel);
            (GUIUser.window, GUIUser.lastLabel) = (text, null);
            try { func?.Invoke(id); }
            finally { (GUIUser.window, GUIUser.lastLabel) = (outer, label); }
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

        public static void Label(string text, params GUILayoutOption[] options) => GUIUser.lastLabel = text;
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUIUser.lastLabel = text;
        public static bool Button(string text, params GUILayoutOption[] options) => GUIUser.Take(text, null);
        public static string TextField(string text, params GUILayoutOption[] options) => GUIUser.Entered() ?? text;
        public static string TextArea(string text, params GUILayoutOption[] options) => GUIUser.Entered() ?? text;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUIUser.Take(text, null) ? !value : value;

        /// <summary>The item the user clicked, else the one selected.</summary>
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++)
                if (GUIUser.Take(texts[i], null)) return i;
            return selected;
        }

        /// <summary>The value the user dragged it to, else the value; kept within the slider's range as Unity's slider does.</summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            string entered = GUIUser.Entered();
            if (entered != null) value = float.Parse(entered, CultureInfo.InvariantCulture);
            return Math.Clamp(value, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
        }
    }
}

namespace UnityEngine.StandIn
{
    // The user's hand on the IMGUI (the host's part, set by a host or a test as a user's click). What is given acts in
    // the GUI pass of the frame that follows, as Unity's input events do, and is then dropped; a click is taken by the
    // first control in that pass that it hits. A control is named by the text it shows (a button, a toggle, a toolbar's
    // item); a slider or a text field, which show none, by the label drawn before them (its start: labels show values).
    public static class GUIUser
    {
        private sealed class Act { internal string label, window, value; internal Vector2? point; internal int frame; }

        private static readonly List<Act> acts = new List<Act>();
        internal static string window, lastLabel;

        /// <summary>The user clicks the control showing <paramref name="label"/>, in the window titled <paramref name="window"/> if given.</summary>
        public static void Click(string label, string window = null) => Give(new Act { label = label, window = window });

        /// <summary>The user clicks at a point of the screen (GUI coordinates, from the top left): a GUI.Button whose rect holds it.</summary>
        public static void Click(Vector2 point) => Give(new Act { point = point });

        /// <summary>The user drags the slider after the label starting with <paramref name="label"/> to <paramref name="value"/>.</summary>
        public static void Slide(string label, float value, string window = null)
            => Give(new Act { label = label, window = window, value = value.ToString(CultureInfo.InvariantCulture) });

        /// <summary>The user types <paramref name="text"/> into the text field after the label starting with <paramref name="label"/>.</summary>
        public static void TypeText(string label, string text, string window = null) => Give(new Act { label = label, window = window, value = text });

        private static void Give(Act act)
        {
            act.frame = Time.frameCount + 1;
            acts.Add(act);
        }

        // Whether the control showing text (at a rect, for the GUI.Button of a fixed place) is clicked in this frame.
        internal static bool Take(string text, Rect? rect)
            => Find(a => a.value == null && (a.point == null ? a.label == text : rect?.Contains(a.point.Value) == true)) != null;

        // What the user entered in this frame into the slider or field after the last label; null if nothing.
        internal static string Entered()
            => lastLabel == null ? null : Find(a => a.value != null && lastLabel.StartsWith(a.label, StringComparison.Ordinal))?.value;

        private static Act Find(Predicate<Act> hits)
        {
            acts.RemoveAll(a => a.frame < Time.frameCount);
            Act act = acts.Find(a => a.frame == Time.frameCount && (a.window == null || a.window == window) && hits(a));
            acts.Remove(act);
            return act;
        }
    }
}
