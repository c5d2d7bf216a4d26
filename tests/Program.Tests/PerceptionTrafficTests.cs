using System.Collections.Generic;
using HutongGames.PlayMaker;
using Perception;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Signals;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class PerceptionTrafficTests
    {
        // Job (traffic perception feeding the infractions): the truck driven through TrafficLight1 at red perceives it (its
        // traffic awareness turns the light's seen, crossed and finished events into the priority sensor's Seen, Doing and
        // Finished); the red-light rule of the infractions prefab, run by its FSM (an engine asset, built here: HasRedTrafficLight,
        // DoStopAtTrafficLight, Infraction), raises ToRunARedLight with its text from the results database.
        [Fact]
        public void DrivingThroughTheRedLightIsPerceivedAndRaisesTheInfraction()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            var rule = Object.FindObjectOfType<DiscreteInfraction>();
            Fsm fsm = rule.gameObject.AddComponent<PlayMakerFSM>().Fsm;
            fsm.AddState("Watch").AddTransition("RED", "AtLight").AddAction<HasRedTrafficLight>(a => (a.everyFrame, a.sendEvent) = (true, FsmEvent.GetFsmEvent("RED")));
            fsm.AddState("AtLight").AddTransition("RAN", "Ran").AddTransition("GO", "Watch").AddAction<DoStopAtTrafficLight>(a =>
                (a.everyFrame, a.sendInfractionEvent, a.sendContinueEvent) = (true, FsmEvent.GetFsmEvent("RAN"), FsmEvent.GetFsmEvent("GO")));
            fsm.AddState("Ran").AddTransition("FINISHED", "Watch").AddAction<Infraction>(a => a.isInfraction = true);
            rule.gameObject.AddComponent<FsmInjector>();
            scene.InjectGameObject(rule.gameObject);
            var raised = new List<InfractionEventData>();
            scene.Resolve<IInfractionService>().SubscribeAnyInfraction(raised.Add);
            var light = Object.FindObjectOfType<LogicTrafficLight>();
            for (int i = 0; i < 1200 && light.LightOn() != TSTrafficLight.LightType.Red; i++) Player.Run(1);

            IUserVehicle truck = scene.Resolve<IVehicleService>().MainVehicle;
            var perceived = new List<string>();
            foreach (Vector3 at in new[] { new Vector3(0, 0, 26), new Vector3(2, 0, 33), new Vector3(5, 0, 35.2f) })
            {
                truck.Dynamics.VehicleBase.transform.position = at;
                Player.Run(3);
                perceived.Add(truck.PerceptionController.TrafficLightColor + " " + truck.PerceptionController.CurrentTrafficLightStatus);
            }

            Assert.Equal(new[] { "Red Seen", "Red Doing", "Off None" }, perceived);
            InfractionEventData ran = Assert.Single(raised);
            Assert.Equal((InfractionId.ToRunARedLight, "Infraction_ToRunARedLight"), (ran.Id, ran.LocutionKey));
        }

        // The stop sign (lane 0's second connector, userForcedStop) taken without stopping: the perception reports it seen, then
        // being done, and the exercise FSM's HasStop and DoStop send the infraction event.
        [Fact]
        public void TakingTheStopWithoutStoppingSendsTheInfractionEvent()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            PlayMakerFSM fsm = ExerciseRunTests.ExerciseFsm(scene, f =>
            {
                f.AddState("Watch").AddTransition("STOP", "AtStop").AddAction<HasStop>(a => (a.everyFrame, a.sendEvent) = (true, FsmEvent.GetFsmEvent("STOP")));
                f.AddState("AtStop").AddTransition("RAN", "Ran").AddAction<DoStop>(a =>
                    (a.everyFrame, a.sendInfractionEvent, a.sendContinueEvent) = (true, FsmEvent.GetFsmEvent("RAN"), FsmEvent.GetFsmEvent("GO")));
                f.AddState("Ran");
            });
            IUserVehicle truck = scene.Resolve<IVehicleService>().MainVehicle;
            var perceived = new List<string>();
            foreach (Vector3 at in new[] { new Vector3(0, 0, 26), new Vector3(-2, 0, 33) })
            {
                truck.Dynamics.VehicleBase.transform.position = at;
                Player.Run(3);
                perceived.Add(truck.PerceptionController.HasStop + " " + truck.PerceptionController.CurrentStopStatus + " " + fsm.Fsm.ActiveStateName);
            }

            Assert.Equal(new[] { "True Seen AtStop", "True Doing Ran" }, perceived);
            Object.DestroyImmediate(fsm.gameObject);
        }
    }
}
