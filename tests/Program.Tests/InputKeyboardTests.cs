using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;
using Player = UnityEngine.StandIn.Player;

namespace Program.Tests
{
    public class InputKeyboardTests
    {
        static void Press(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
            Player.Run(2);
        }

        // Job: keys pressed on the keyboard reach IInputService through the filters GlobalInputInstaller chose with no
        // Babel board (Invert -> Flank -> Dial -> Rewired): axes with the key's sign, a switch latched by one press,
        // an event to who subscribed.
        [Fact]
        public void KeysReachTheInputServiceThroughTheFilters()
        {
            DiContainer project = StartTests.Boot(TestData.Folder);
            IInputService input = project.Resolve<IInputService>();
            Assert.IsType<InvertFilter>(input);
            var claxon = new List<InputEventData>();
            input.SubscribeButtonPressed(claxon.Add, 33);
            input.SubscribeAxis(_ => { }, 278);

            Press(KeyCode.UpArrow, true);
            Press(KeyCode.LeftArrow, true);
            Assert.Equal(1f, input.GetAxis((int)RewiredActions.PedalThrottle));
            Assert.Equal(-1f, input.GetAxis((int)RewiredActions.SteeringWheelK));
            Press(KeyCode.UpArrow, false);
            Press(KeyCode.LeftArrow, false);
            Assert.Equal(0f, input.GetAxis((int)RewiredActions.PedalThrottle));

            Press(KeyCode.K, true);
            Press(KeyCode.K, false);
            Assert.True(input.GetButton((int)RewiredActions.KeyIgnition1K));

            Press(KeyCode.H, true);
            Press(KeyCode.H, false);
            Assert.Single(claxon);
        }

        // A press thrown by a script (FalseEventsControllerForRewired, as the instructor's by the Net controller) sets its
        // custom controller's button for one input frame: the action reads pressed, then released.
        [Fact]
        public void ScriptedPressHoldsItsActionForOneFrame()
        {
            DiContainer project = StartTests.Boot(TestData.Folder);
            IInputService input = project.Resolve<IInputService>();
            var scripted = project.Resolve<FalseEventsControllerForRewired>();
            Assert.True(scripted.ExistCustomController());

            scripted.ThrowsAction(33);
            Player.Run(1);
            Assert.True(input.GetButton(33));
            Player.Run(1);
            Assert.False(input.GetButton(33));
        }
    }
}
