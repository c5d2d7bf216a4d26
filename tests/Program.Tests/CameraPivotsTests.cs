using System.Collections.Generic;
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
        // tracker started, not ready, and finishes its state.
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
            fsm.Fsm.GetState("Check").AddTransition("FINISHED", "Checked");
            fsm.Fsm.AddState("Checked");
            go.AddComponent<FsmInjector>();
            scene.InjectGameObject(go);
            Player.Run(1);
            Assert.Equal((false, "Checked"), (enabled.Value, fsm.Fsm.ActiveStateName));
            Object.DestroyImmediate(go);
        }

        // Job (every camera key of the shipped map, on the bus): the number and keypad keys show the bus's external pivots
        // by their place, each at its own position around the bus, with no exception; I opens the camera configurator.
        [Fact]
        public void EveryCameraKeyShowsItsViewOnTheBusAndIOpensTheConfigurator()
        {
            DiContainer scene = PassengersBoardingTests.BusExercise(out _);
            var cameras = scene.Resolve<IAWSCameraService>();
            var exceptions = new List<string>();
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text + " " + stack.Split('\n')[0].Trim()); };
            Application.logMessageReceived += log;
            var views = new List<string>();
            var places = new HashSet<Vector3>();
            foreach (KeyCode key in new[] { KeyCode.Keypad1, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6 })
            {
                Press(key);
                views.Add(cameras.CurrentPivot.name);
                places.Add(cameras.CurrentPivot.transform.localPosition);
            }
            Press(KeyCode.F1);
            views.Add(cameras.CurrentPivot.name);
            GameObject configurator = ((Component)cameras).transform.GetChild(0).gameObject;
            Press(KeyCode.I);
            Application.logMessageReceived -= log;
            Assert.Empty(exceptions);
            Assert.Equal(new[] { "Rear", "Side", "Front", "RightSide", "Top", "RearLeft", "RearRight", "Door", "Driver" }, views);
            Assert.Equal(8, places.Count);
            Assert.True(configurator.activeSelf);
        }
    }
}
