using System.Diagnostics;
using System.Linq;
using System.Threading;
using MojoSharp.Compilator;
using MojoSharp.Machine;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Signals;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class CameraMirrorsTests
    {
        // Job (rear-view mirrors and special screens): the truck's mirror cameras are made from their configuration on the
        // truck (culling cameras); M picks the left mirror (its popup and selection, camera keys off), keypad 6 turns it, 5 s idle gives
        // the keys back; a broken left mirror dims its glass until the respawn; the script's video shows as a special screen.
        [Fact]
        public void MirrorsAreAdjustedAndBrokenAndTheScriptsVideoShows()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var spawn = scene.Resolve<SpawnRequestedSignalByTransform>();
            var at = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            spawn.Fire(at);
            Player.Run(60);
            var mirrors = scene.Resolve<IRearviewService>();
            IUserVehicle truck = scene.Resolve<IVehicleService>().MainVehicle;
            Camera left = mirrors.GetRearviewCameras().Single(c => c.name == "CameraLeft");
            Assert.Equal(2, mirrors.Rearviews.Count);
            Assert.Equal(30f, left.fieldOfView);
            Assert.True(left.transform.IsChildOf(truck.Transform));

            GameObject selection = truck.Model3D.transform.Find("Selection_RearviewLeft").gameObject;
            Assert.False(selection.activeSelf);
            Press(KeyCode.M);
            Assert.True(selection.activeSelf);
            Assert.Contains(Object.FindObjectsOfType<SimplePopup>(), p => p.messageLabel.text == "REARVIEW_LEFT");
            Assert.False(scene.Resolve<IInputMapService>().IsMapEnabled("Camera"));
            Input.SetKey(KeyCode.Keypad6, true);
            Player.Run(60);
            Input.SetKey(KeyCode.Keypad6, false);
            Assert.InRange(left.transform.localEulerAngles.y, 1f, 2f);
            Player.Run(400);
            Assert.True(scene.Resolve<IInputMapService>().IsMapEnabled("Camera") && !selection.activeSelf);

            var probe = GameObject.Find("ReflectionProbe1"); // culled by the mirrors too: seen in them within 15 m
            truck.Transform.position = probe.transform.position;
            scene.Resolve<IAWSCameraService>().MainCamera.transform.position = new Vector3(0, 0, 300);
            Player.Run(2);
            Assert.True(probe.GetComponent<ReflectionProbe>().enabled);

            var glass = truck.Model3D.GetComponent<SelectionRearviewsDescriptor>().rearviewsObjects.Select(r => r.sharedMaterial).ToList();
            truck.BreakdownController.Break(Id.LeftMirrorBroken);
            Assert.Equal(new[] { 1f, 0f }, glass.Select(m => m.GetFloat("_State")));
            spawn.Fire(at);
            Player.Run(60);
            Assert.Equal(0f, glass[0].GetFloat("_State"));

            var vm = new VirtualMachine();
            vm.Inject(scene);
            vm.Run(new Compiler().Compile("HelpScreens.PlayVideo(10, 20, 640, 360)"));
            var clock = Stopwatch.StartNew();
            while (GameObject.Find("Video(Clone)") == null && clock.Elapsed.TotalSeconds < 5) { Thread.Sleep(10); Player.Run(1); }
            vm.Destroy();
            Assert.Equal(new Vector2(640, 360), GameObject.Find("Video(Clone)").GetComponent<RectTransform>().sizeDelta);
        }

        // Rule: in a bus the passenger camera's screen shows while a main door is open (PassengerCameraManager); the bus's
        // broken right mirror dims its glass until the respawn, as the truck's.
        [Fact]
        public void TheBusPassengerCameraScreenShowsWhileTheMainDoorIsOpenAndItsBrokenMirrorShows()
        {
            DiContainer scene = PassengersBoardingTests.BusExercise(out Transform at);
            Press(KeyCode.O);
            Assert.NotNull(GameObject.Find("PassengerCam(Clone)"));
            Press(KeyCode.O);
            Assert.Null(GameObject.Find("PassengerCam(Clone)"));

            IUserVehicle bus = scene.Resolve<IVehicleService>().MainVehicle;
            var glass = bus.Model3D.GetComponent<SelectionRearviewsDescriptor>().rearviewsObjects.Select(r => r.sharedMaterial).ToList();
            bus.BreakdownController.Break(Id.RightMirrorBroken);
            Assert.Equal(new[] { 0f, 1f }, glass.Select(m => m.GetFloat("_State")));
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(at);
            Player.Run(60);
            Assert.Equal(0f, glass[1].GetFloat("_State"));
        }

        private static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Player.Run(2);
            Input.SetKey(key, false);
            Player.Run(60);
        }
    }
}
