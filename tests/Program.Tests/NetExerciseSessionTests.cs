using System.Collections.Concurrent;
using TellaDor.Services;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class NetExerciseSessionTests
    {
        [Fact]
        public void InstructorStationJoinsTheSimulatorsExercise()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var answers = new BlockingCollection<string>();
            var pi = NetInstructorProcess.Start(answers);
            try
            {
                string ready = NetInstructorProcess.Wait(answers);
                Assert.Equal("ready True RIGID_TRUCK", ready);

                Transform spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
                spawnPoint.position = new Vector3(5, 0, 20);
                scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
                NetInstructorProcess.Wait(answers, 120);
                pi.StandardInput.WriteLine("vehicle");
                Assert.Equal("RIGID_TRUCK " + spawnPoint.position, NetInstructorProcess.Wait(answers));
            }
            finally
            {
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }

        // Job 3: an instructor's press on a panel button (HCOM_PI_Value, PIEventNetMessage) crosses to the simulator, whose Net
        // controller presses the action on its input: F2 there turns the camera to the external pivot.
        [Fact]
        public void InstructorPressReachesTheSimulatorsInput()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var answers = new BlockingCollection<string>();
            var pi = NetInstructorProcess.Start(answers);
            try
            {
                Assert.Equal("ready True RIGID_TRUCK", NetInstructorProcess.Wait(answers));
                var cameras = scene.Resolve<IAWSCameraService>();
                GameObject driving = cameras.CurrentPivot;
                pi.StandardInput.WriteLine("press " + ButtonInputCode.F2);
                for (int i = 0; i < 600 && cameras.CurrentPivot == driving; i++) NetInstructorProcess.Wait(answers, 1);
                Assert.NotEqual(driving, cameras.CurrentPivot);
            }
            finally
            {
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }
    }
}
