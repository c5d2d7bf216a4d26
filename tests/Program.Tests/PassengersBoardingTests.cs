using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.FSM;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class PassengersBoardingTests
    {
        // What PlayMaker's own actions (get component, call method, move) do in the engine FSMs: a step, then an event.
        private class Do : FsmStateAction
        {
            public Func<Fsm, bool> step;
            public bool everyFrame; // as PlayMaker's update actions (move), first run in the next frame
            public override void OnEnter()
            {
                if (!everyFrame) OnUpdate();
            }

            public override void OnUpdate()
            {
                if (step(Fsm)) Fsm.Event("FINISHED");
            }
        }

        private static FsmObject Var(string name) => new FsmObject { UseVariable = true, Name = name };

        // The passenger's FSM (an engine asset on the passenger's logic prefab): on BOARD or UNBOARD it leaves its place,
        // takes the best free place of the other side (GetPlace, ReservePlace), walks there and completes its transfer.
        private static void PassengerFsm(string prefab)
        {
            Fsm fsm = Resources.Load<GameObject>("Passengers/" + prefab).GetComponent<PlayMakerFSM>().Fsm;
            if (fsm.GetState("Own") != null) return; // built by an earlier test of this process (Resources keeps its prefabs)
            fsm.AddState("Own").AddAction<Do>(a => a.step = f => (f.Variables.GetFsmObject("Passenger").Value = f.GameObject.GetComponent<Passenger>()) != null);
            fsm.GetState("Own").AddTransition("FINISHED", "Idle");
            fsm.AddState("Idle");
            fsm.AddGlobalTransition("BOARD", "Take").AddGlobalTransition("UNBOARD", "Take");
            FsmState take = fsm.AddState("Take");
            take.AddAction<ReservePlace>(a => (a.passenger, a.place, a.reserve) = (Var("Passenger"), Var("Place"), new FsmBool()));
            take.AddAction<GetPlace>(a => (a.origin, a.placeManager, a.place, a.targetPosition) = (Var("Animator"), Var("PlaceManager"), Var("Place"), new FsmVector3()));
            take.AddAction<ReservePlace>(a => (a.passenger, a.place, a.reserve) = (Var("Passenger"), Var("Place"), new FsmBool { Value = true }));
            take.AddTransition("FINISHED", "Walk");
            fsm.AddState("Walk").AddAction<Do>(a => a.everyFrame = true).step = f =>
            {
                Transform t = f.GameObject.transform;
                Vector3 target = ((Place)f.Variables.GetFsmObject("Place").Value).Postion;
                t.position = Vector3.MoveTowards(t.position, target, 1.5f * Time.deltaTime);
                if (t.position != target) return false;
                t.GetComponent<Passenger>().NotifyOnTransferCompleted();
                return true;
            };
            fsm.GetState("Walk").AddTransition("FINISHED", "Idle");
        }

        // The bus exercise with the passengers' FSMs; the bus waits 80 m short of the stop.
        internal static DiContainer BusExercise(out Transform spawnPoint)
        {
            DiContainer scene = ExerciseRunTests.StartExercise("URBAN_BUS");
            PassengerFsm("PassengerCommon");
            PassengerFsm("PassengerHandicapped");
            spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            spawnPoint.position = new Vector3(-2, 0, -80);
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            Player.Run(60);
            return scene;
        }

        internal static FsmStateAction Step(Func<bool> step) => new Do { step = f => step() };

        // The passengers' flow (the engine FSM of PassengersFlow): when a door opens it runs the steps in order, then stops.
        internal static PlayMakerFSM Flow(DiContainer scene, params (string, FsmStateAction)[] steps)
        {
            PlayMakerFSM flowFsm = ((Component)scene.Resolve<IPassengersService>()).GetComponent<PlayMakerFSM>();
            flowFsm.enabled = false;
            var doorsOpen = new FsmBool();
            flowFsm.Fsm.AddState("Drive").AddAction<AreDoorsOpen>(a => { (a.DoorsOpen, a.everyFrame) = (doorsOpen, true); scene.Inject(a); });
            flowFsm.Fsm.GetState("Drive").AddAction<Do>(a => a.step = f => doorsOpen.Value);
            flowFsm.Fsm.GetState("Drive").AddTransition("FINISHED", steps[0].Item1);
            flowFsm.Fsm.AddGlobalTransition("FORCE FLOW", steps[0].Item1).AddGlobalTransition("FORCE START", "Drive");
            for (int i = 0; i < steps.Length; i++)
            {
                scene.Inject(steps[i].Item2);
                flowFsm.Fsm.AddState(steps[i].Item1).AddAction(steps[i].Item2).AddTransition("FINISHED", i + 1 < steps.Length ? steps[i + 1].Item1 : "Stopped");
            }
            flowFsm.Fsm.AddState("Stopped");
            flowFsm.enabled = true;
            return flowFsm;
        }

        // The bus halts within the chosen stop.
        internal static void HaltAtTheStop(DiContainer scene, Transform spawnPoint)
        {
            BusStopPassengersDescriptor busStop = scene.Resolve<IPassengersService>().GetSelectedBusStop();
            spawnPoint.position = busStop.busStopCollider.TransformPoint(busStop.busStopBounds.center) - scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleSizeQuery.Bounds.center;
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            Player.Run(60);
        }

        // Job (bus exercise): a passenger on board requests the stop and one at the stop asks to board; with the bus halted
        // at the chosen stop and its door open, the passengers' flow lets the one on board leave for the stop's place and the
        // waiting one board to the freed seat, each walking there, and the requests are cleared.
        [Fact]
        public void PassengersLeaveAndBoardThroughTheOpenDoorAtTheStop()
        {
            DiContainer scene = BusExercise(out Transform spawnPoint);
            var passengers = scene.Resolve<IPassengersService>();
            var vehicles = scene.Resolve<IVehicleService>();
            var events = new List<string>();
            passengers.OnUnboardingCompleted += t => events.Add("left " + t);
            passengers.OnBoardingCompleted += t => events.Add("boarded " + t);

            passengers.RequestBusStop(PassengerType.Common);
            passengers.UploadRequested(PassengerType.Common);
            var service = (Component)passengers;
            var bus = service.GetComponent<BusPassengers>();
            IBusStopPassengers stop = service.GetComponent<BusStopPassengersManager>().SelectedStop;
            Assert.True(passengers.IsStopRequested(PassengerType.Common) && passengers.IsUploadStopRequested(PassengerType.Common));
            IPassenger leaving = First(bus), boarding = First(stop);

            // The door opens, those on board leave, those waiting board.
            var flow = service.GetComponent<PassengersFlow>();
            PlayMakerFSM flowFsm = Flow(scene,
                ("Unboard", Step(() => { flow.NotifyStartFlow(); flow.PrepareToFlow(); flow.Unboard(); return true; })),
                ("Unboarding", Step(flow.UnboardCommonCompleted)), ("Board", Step(() => { flow.Board(); return true; })),
                ("Boarding", Step(flow.UnboardCompleted)), ("End", Step(() => { flow.NotifyFinishFlow(); return true; })));

            // The bus halts within the stop and the driver opens the main door.
            HaltAtTheStop(scene, spawnPoint);
            Assert.Equal("Drive", flowFsm.Fsm.ActiveStateName);
            vehicles.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>().ToogleMainDoor();
            Player.Run(60 * 20);

            Assert.Equal("Stopped", flowFsm.Fsm.ActiveStateName);
            Assert.Equal(new[] { "left Common", "boarded Common" }, events);
            Assert.False(passengers.AnyRequest());
            Assert.Same(boarding, First(bus));
            Assert.Equal(passengers.GetSelectedBusStop().unboardPassengers[0].transform.position, ((Component)leaving).transform.position);
        }

        internal static IPassenger First(IEnumerable<IPassenger> passengers)
        {
            foreach (IPassenger p in passengers) return p;
            return null;
        }
    }
}
