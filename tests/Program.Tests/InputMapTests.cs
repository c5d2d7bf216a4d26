using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;
using Player = UnityEngine.StandIn.Player;

namespace Program.Tests
{
    public class InputMapTests
    {
        static bool Held(IInputService input, KeyCode key, int actionId)
        {
            Input.SetKey(key, true);
            Player.Run(2);
            bool held = input.GetAxis(actionId) != 0f;
            Input.SetKey(key, false);
            Player.Run(2);
            return held;
        }

        // Job: InputMapSystem switches what the code switches: the camera map (the rear-view adjustment turns it off),
        // the keyboard layout (W/A/S/D in place of the arrows), all keyboard maps (the Training Manager's text fields).
        [Fact]
        public void MapsAndLayoutsSwitchTheKeysOnAndOff()
        {
            DiContainer project = StartTests.Boot(TestData.Folder);
            IInputService input = project.Resolve<IInputService>();
            IInputMapService maps = project.Resolve<IInputMapService>();
            try
            {
                maps.SetMapEnabled("Camera", false);
                Assert.False(maps.IsMapEnabled("Camera"));
                Assert.False(Held(input, KeyCode.F1, 500));
                Assert.True(Held(input, KeyCode.UpArrow, 417));
                maps.SetMapEnabled("Camera", true);
                Assert.True(Held(input, KeyCode.F1, 500));

                Assert.Contains("WASD", maps.GetAllLayouts());
                maps.SetLayoutEnabled("WASD");
                Assert.True(Held(input, KeyCode.W, 417));
                Assert.False(Held(input, KeyCode.UpArrow, 417));
                Assert.True(Held(input, KeyCode.F1, 500));
                maps.SetLayoutEnabled("default");
                Assert.True(Held(input, KeyCode.UpArrow, 417));

                maps.SetKeyboardMapEnabled(false);
                Assert.False(Held(input, KeyCode.UpArrow, 417));
            }
            finally
            {
                maps.SetLayoutEnabled("default");
            }
        }
    }
}
