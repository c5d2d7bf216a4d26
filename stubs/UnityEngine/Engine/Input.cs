// Stand-in for Unity (UnityEngine): legacy input (keys, mouse), whose state a test or a host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    // Key codes, with Unity's numeric values.
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Comma = 44,
        Period = 46,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    // The legacy Input class. Nothing reads a device: a host (or a test) tells it what is pressed with
    // SetKey and moves the mouse with mousePosition; a key pressed or released shows in GetKeyDown/GetKeyUp
    // during the frame that follows (Unity reads the devices at a frame's start).
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> releasedAt = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; set; }

        // Presses (down = true) or releases a key, for the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) pressedAt[key] = Time.frameCount + 1;
            else if (!down && held.Remove(key)) releasedAt[key] = Time.frameCount + 1;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => pressedAt.TryGetValue(key, out int f) && f == Time.frameCount;

        public static bool GetKeyUp(KeyCode key) => releasedAt.TryGetValue(key, out int f) && f == Time.frameCount;
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    // The mouse cursor. No pointer is drawn here, and Unity gives no way to read the image back.
    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
