using HutongGames.PlayMaker;
using TellaDor.PlayMaker;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class CameraPivotsTests
    {
        private static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Player.Run(2);
            Input.SetKey(key, false);
            Player.Run(2);
        }

        // Job (cameras in the exercise): the camera starts at the truck's driver pivot; F2 steps through its external
        // pivots, F1 goes back to the driver's view. The FSM's head-tracking check finds the service bound and, with no
        // tracker started, not ready.
        [Fact]
        public void KeysChangeBetweenDriverAndExternalPivotsAndHeadTrackingIsAsked()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var cameras = scene.Resolve<IAWSCameraService>();
            scene.Resolve<TellaDor.Signals.SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            Assert.Equal("Driver", cameras.CurrentPivot.name);

            Press(KeyCode.F2);
            Assert.Equal("Rear", cameras.CurrentPivot.name);
            Press(KeyCode.F2);
            Assert.Equal("Side", cameras.CurrentPivot.name);
            Press(KeyCode.F1);
            Assert.Equal("Driver", cameras.CurrentPivot.name);

            var go = new GameObject("HeadTrackingFSM");
            var fsm = go.AddComponent<PlayMakerFSM>();
            var enabled = new FsmBool { Value = true };
            fsm.Fsm.AddState("Check").AddAction<HeadTrackingAction>(a => a.EnableHT = enabled);
            go.AddComponent<FsmInjector>();
            scene.InjectGameObject(go);
            Player.Run(1);
            Assert.False(enabled.Value);
            Object.DestroyImmediate(go);
        }
    }
}
