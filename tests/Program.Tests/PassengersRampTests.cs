using System.Collections.Generic;
using HutongGames.PlayMaker;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;
using static Program.Tests.PassengersBoardingTests;

namespace Program.Tests
{
    public class PassengersRampTests
    {
        // Job (bus exercise): a wheelchair user on board requests the stop and one at the stop asks to board; at the stop,
        // which needs the ramp, the driver presses the secondary doors' key (R): the door opens, the ramp stays in and the
        // flow waits; held 2 s the key extends the ramp, and once it is out the flow lets the wheelchair leave to the stop's
        // place and the waiting one board; a short press then folds the ramp and closes the door.
        [Fact]
        public void AWheelchairLeavesAndBoardsOverTheRampTheDriverExtends()
        {
            DiContainer scene = BusExercise(out Transform spawnPoint);
            var passengers = scene.Resolve<IPassengersService>();
            var events = new List<string>();
            passengers.OnUnboardingCompleted += t => events.Add("left " + t);
            passengers.OnBoardingCompleted += t => events.Add("boarded " + t);
            passengers.RequestBusStop(PassengerType.Handicapped);
            passengers.UploadRequested(PassengerType.Handicapped);
            Assert.True(passengers.IsStopRequested(PassengerType.Handicapped) && passengers.IsUploadStopRequested(PassengerType.Handicapped));
            var service = (Component)passengers;
            IPassenger leaving = First(service.GetComponent<BusPassengers>());

            var flow = service.GetComponent<PassengersFlow>();
            IVehicle bus = scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
            IRampControl ramp = bus.GetInteriorComponent<IRampControl>();
            IDoorCollection doors = bus.GetInteriorComponent<IDoorCollection>();
            var needsRamp = new FsmBool();
            PlayMakerFSM flowFsm = Flow(scene,
                ("Start", Step(() => { flow.NotifyStartFlow(); flow.PrepareToFlow(); return true; })),
                ("NeedsRamp", new BusStopRequieresRamp { requieresRamp = needsRamp }),
                ("Ramp", Step(() => !needsRamp.Value || ramp.MainState == RampControl.State.Extended)),
                ("Unboard", Step(() => { flow.UnboardHandicapped(); return true; })), ("Unboarding", Step(flow.UnboardHandicappedCompleted)),
                ("Board", Step(() => { flow.BoardHandicapped(); return true; })), ("Boarding", Step(flow.UnboardCompleted)),
                ("End", Step(() => { flow.NotifyFinishFlow(); return true; })));

            HaltAtTheStop(scene, spawnPoint);
            Press(KeyCode.R, 10);
            Player.Run(60);
            Assert.True(doors.IsSecondaryDoorsOpen());
            Assert.Equal(RampControl.State.Retracted, ramp.MainState);
            Assert.Equal("Ramp", flowFsm.Fsm.ActiveStateName);
            Press(KeyCode.R, 150);
            Assert.Equal("Ramp", flowFsm.Fsm.ActiveStateName);
            Assert.Equal(RampControl.State.Extending, ramp.MainState);
            Player.Run(60 * 20);

            Assert.Equal("Stopped", flowFsm.Fsm.ActiveStateName);
            Assert.Equal(new[] { "left Handicapped", "boarded Handicapped" }, events);
            Assert.False(passengers.AnyRequest());
            Assert.Equal(passengers.GetSelectedBusStop().unboardPassengers[1].transform.position, ((Component)leaving).transform.position);
            Press(KeyCode.R, 10);
            Player.Run(60 * 5);
            Assert.Equal(RampControl.State.Retracted, ramp.MainState);
            Assert.False(doors.IsAnyOpen());
        }

        private static void Press(KeyCode key, int frames)
        {
            Input.SetKey(key, true);
            Player.Run(frames);
            Input.SetKey(key, false);
            Player.Run(1);
        }
    }
}
