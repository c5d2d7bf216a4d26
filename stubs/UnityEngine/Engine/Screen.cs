// Stand-in for Unity (UnityEngine): the screen, its resolution and the displays.
namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString() => $"{width} x {height}";
    }

    // The game window: 1920x1080 until SetResolution changes it.
    public static class Screen
    {
        private static Resolution current = new Resolution { width = 1920, height = 1080 };

        public static int width => current.width;
        public static int height => current.height;
        public static Resolution currentResolution => current;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            current.width = width;
            current.height = height;
            fullScreen = fullscreen;
        }
    }

    // The displays: one main display, active from the start; Activate turns a display on.
    public class Display
    {
        public static Display[] displays { get; } = { new Display { active = true } };

        public bool active { get; private set; }

        public void Activate(int width, int height, int refreshRate) => active = true;
    }
}
