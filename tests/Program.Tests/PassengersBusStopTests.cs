using HutongGames.PlayMaker;
using Perception.Awareness;
using Perception.Sensor;
using Perception.Stimulus;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using TellaDor.Signals;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class PassengersBusStopTests
    {
        // Job (bus exercise): the bus chooses the stop it perceives ahead (the scenery's BusStop1); halted within it, the
        // exercise FSM's passenger actions find the bus in place and at the curb, and wait there for the passengers' flow.
        [Fact]
        public void BusChoosesTheStopAheadAndHaltsWithinItForItsPassengers()
        {
            DiContainer scene = ExerciseRunTests.StartExercise("URBAN_BUS");
            var passengers = scene.Resolve<IPassengersService>();
            var vehicles = scene.Resolve<IVehicleService>();
            Transform spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            spawnPoint.position = new Vector3(-2, 0, -80);
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            Player.Run(60);

            var fsm = new GameObject("Exercise").AddComponent<PlayMakerFSM>();
            var selected = new FsmBool();
            fsm.Fsm.AddState("Drive").AddAction<BusStopSelected>(a => (a.isBusStopSelected, a.everyFrame) = (selected, true));
            fsm.Fsm.GetState("Drive").AddTransition("Stopped", "Position");
            fsm.Fsm.AddState("Position").AddAction<CheckStopPosition>(a =>
                (a.CorrectEvent, a.IncorrectEvent, a.CorrectBusStopPosition) = (FsmEvent.GetFsmEvent("Correct"), FsmEvent.GetFsmEvent("Incorrect"), new FsmBool()));
            fsm.Fsm.GetState("Position").AddTransition("Correct", "Curb");
            fsm.Fsm.AddState("Curb").AddAction<CheckDistanceToBusStop>(a => (a.ContinueEvent, a.IncorrectEvent) = (FsmEvent.GetFsmEvent("Continue"), FsmEvent.GetFsmEvent("Far")));
            fsm.Fsm.GetState("Curb").AddTransition("Continue", "Flow");
            fsm.Fsm.AddState("Flow").AddAction<PassengersFlowEnd>(a =>
                (a.passengerEvent, a.passengerType, a.FlowFinishedEvent, a.InfractionEvent) = (PassengerEvent.StopRequest, PassengerType.Common, FsmEvent.GetFsmEvent("Left"), FsmEvent.GetFsmEvent("Moving")));
            fsm.gameObject.AddComponent<FsmInjector>();
            scene.InjectGameObject(fsm.gameObject);
            Player.Run(5);
            BusStopPassengersDescriptor stop = passengers.GetSelectedBusStop();
            Assert.Equal("BusStop1", stop.name);
            Assert.True(selected.Value);

            // The bus halts within the stop's area.
            Bounds bus = vehicles.MainVehicle.Dynamics.VehicleSizeQuery.Bounds;
            spawnPoint.position = stop.busStopCollider.TransformPoint(stop.busStopBounds.center) - bus.center;
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            Player.Run(60);
            fsm.SendEvent("Stopped");
            Player.Run(30);
            Assert.Equal("Flow", fsm.Fsm.ActiveStateName);
            Object.DestroyImmediate(fsm.gameObject);
        }

        // Rule: a stop the bus came near to and drove past without halting is missed once, not again each frame it
        // stays in sight behind the bus.
        [Fact]
        public void AStopDrivenPastWithoutHaltingIsMissedOnce()
        {
            var bus = new GameObject("Bus").AddComponent<VPVehicleController>();
            var (dynamics, d) = Fake.Pair<IVehicle>();
            d.Answers["VehicleBase"] = () => bus;
            var (vehicle, v) = Fake.Pair<IUserVehicle>();
            v.Answers["Dynamics"] = () => dynamics;
            var (vehicles, vs) = Fake.Pair<IVehicleService>();
            vs.Answers["MainVehicle"] = () => vehicle;
            var (eyes, e) = Fake.Pair<IAwareness>();
            e.Answers["Position"] = () => bus.transform.position;
            e.Answers["Forward"] = () => bus.transform.forward;
            var stopGo = new GameObject("BusStop");
            stopGo.transform.position = new Vector3(12, 0, 30);
            var stop = new BusStopStimulus(stopGo.transform, eyes);
            var sensor = new BusStopSensor();
            sensor.Init(new[] { stop }, vehicles);
            int missed = 0;
            sensor.OnBusStopMissing += _ => missed++;

            foreach (float z in new[] { 0f, 20f, 40f, 45f, 50f, 55f })
            {
                bus.transform.position = new Vector3(0, 0, z);
                stop.Update();
                sensor.Update();
            }

            Assert.Equal(1, missed);
            Object.DestroyImmediate(bus.gameObject);
            Object.DestroyImmediate(stopGo);
        }
    }
}
