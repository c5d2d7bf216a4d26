// Stand-in for Windows Input Simulator (WindowsInput): synthetic key presses. There is no operating system to send them
// to: they go to the keyboard the program reads (Unity's legacy Input), where the system would pass them on.
using System.Collections.Generic;
using UnityEngine;

namespace WindowsInput
{
    // Windows virtual-key codes used by the callers.
    public enum VirtualKeyCode
    {
        RETURN = 0x0D, ESCAPE = 0x1B, LEFT = 0x25, UP = 0x26, RIGHT = 0x27, DOWN = 0x28,
        VK_4 = 0x34, VK_N = 0x4E, VK_Q = 0x51, VK_W = 0x57, NUMPAD5 = 0x65, F12 = 0x7B,
        OEM_COMMA = 0xBC, OEM_PERIOD = 0xBE
    }

    public static class InputSimulator
    {
        static readonly Dictionary<VirtualKeyCode, KeyCode> keys = new Dictionary<VirtualKeyCode, KeyCode>
        {
            { VirtualKeyCode.RETURN, KeyCode.Return }, { VirtualKeyCode.ESCAPE, KeyCode.Escape }, { VirtualKeyCode.LEFT, KeyCode.LeftArrow },
            { VirtualKeyCode.UP, KeyCode.UpArrow }, { VirtualKeyCode.RIGHT, KeyCode.RightArrow }, { VirtualKeyCode.DOWN, KeyCode.DownArrow },
            { VirtualKeyCode.VK_4, KeyCode.Alpha4 }, { VirtualKeyCode.VK_N, KeyCode.N }, { VirtualKeyCode.VK_Q, KeyCode.Q },
            { VirtualKeyCode.VK_W, KeyCode.W }, { VirtualKeyCode.NUMPAD5, KeyCode.Keypad5 }, { VirtualKeyCode.F12, KeyCode.F12 },
            { VirtualKeyCode.OEM_COMMA, KeyCode.Comma }, { VirtualKeyCode.OEM_PERIOD, KeyCode.Period }
        };

        public static void SimulateKeyDown(VirtualKeyCode keyCode) => Input.SetKey(keys[keyCode], true);

        public static void SimulateKeyUp(VirtualKeyCode keyCode) => Input.SetKey(keys[keyCode], false);

        public static void SimulateKeyPress(VirtualKeyCode keyCode)
        {
            SimulateKeyDown(keyCode);
            SimulateKeyUp(keyCode);
        }
    }
}
