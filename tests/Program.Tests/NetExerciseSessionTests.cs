using System.Collections.Concurrent;
using TellaDor.Services;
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
            }
            finally
            {
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }
    }
}
