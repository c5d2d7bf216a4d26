// Stand-in for Windows Input Simulator (WindowsInput): synthetic key presses. No keystroke reaches the operating system
// here; the simulator keeps which keys it holds down.
using System.Collections.Generic;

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
        static readonly HashSet<VirtualKeyCode> held = new HashSet<VirtualKeyCode>();

        public static void SimulateKeyDown(VirtualKeyCode keyCode) => held.Add(keyCode);

        public static void SimulateKeyUp(VirtualKeyCode keyCode) => held.Remove(keyCode);

        public static void SimulateKeyPress(VirtualKeyCode keyCode)
        {
            SimulateKeyDown(keyCode);
            SimulateKeyUp(keyCode);
        }
    }
}
