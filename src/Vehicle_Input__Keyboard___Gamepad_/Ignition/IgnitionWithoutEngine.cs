/*
 * Handles the ignition key of a vehicle without an engine. Key changes drive a three-state Off,
 * Drive, Ignite machine, are written as an integer to the vehicle's input data bus, and are
 * announced through OnKeyStatusChange. Each of the three states can move to either of the other
 * two. While blocked, a new key status is stored, but the machine, the bus and the event do not
 * see it. SetVehicle has to be called before SetKeyStatus, since writing the bus needs the vehicle
 * base.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class IgnitionWithoutEngine : IIgnitionController, IVehicleReliant
    {
        private class IgnitionStateMachine : WrapperStateMachine<IgnitionState, IgnitionState>
        {
            protected override void CreateStatesAndTransitions()
            {
                WrapperState<IgnitionState, IgnitionState> off = new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Off);
                WrapperState<IgnitionState, IgnitionState> drive = new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Drive);
                WrapperState<IgnitionState, IgnitionState> ignite = new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Ignite);

                off.AddTransition(IgnitionState.Drive, drive);
                off.AddTransition(IgnitionState.Ignite, ignite);

                drive.AddTransition(IgnitionState.Ignite, ignite);
                drive.AddTransition(IgnitionState.Off, off);

                ignite.AddTransition(IgnitionState.Off, off);
                ignite.AddTransition(IgnitionState.Drive, drive);

                AddState(off);
                AddState(drive);
                AddState(ignite);
            }

            protected override void SetInitialCurrentState()
            {
                // Relies on off being the first state added in CreateStatesAndTransitions.
                SetCurrentState(states[0]);
            }
        }

        private const int INPUT_CHANNEL = 0;
        private const int INPUT_IGNITION = 9;

        private IgnitionStateMachine ignitionStateMachine = null;
        private IgnitionState keyStatus;
        private VehiclePhysics.VehicleBase vehicleBase = null;
        public event KeyStatusChange OnKeyStatusChange;

        public IgnitionWithoutEngine()
        {
            ignitionStateMachine = new IgnitionStateMachine();
        }

        private float rpmThreshold;
        private IEngine engine = null;

        public IgnitionState Status { get => ignitionStateMachine.CurrentValue; }

        public IgnitionState KeyStatus { get => keyStatus; }

        public void SetKeyStatus(IgnitionState newStatus)
        {
            // Only a differing status is processed, so repeating the same key position does
            // nothing. A status stored while blocked is not replayed after unblocking; only the
            // next different status reaches the machine.
            if (newStatus != keyStatus)
            {
                keyStatus = newStatus;

                if (isBlocked) return;
                ignitionStateMachine.NextState(keyStatus);

                SetBus(keyStatus);

                if (OnKeyStatusChange != null) OnKeyStatusChange(keyStatus);
            }

        }

        private void SetBus(IgnitionState newStatus)
        {
            int value = Status2DataBus(newStatus);
            vehicleBase.data.Set(INPUT_CHANNEL, INPUT_IGNITION, value);
        }

        public int Status2DataBus(IgnitionState state)
        {
            // The bus value is the enum's underlying value shifted down by one.
            return (int)state - 1;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            vehicleBase = vehicle.VehicleBase;
            isBlocked = false;
            // Resets the key to Off and writes it to the bus, without raising OnKeyStatusChange or
            // stepping the state machine.
            keyStatus = IgnitionState.Off;
            SetBus(KeyStatus);
        }

        private bool isBlocked;
        public bool IsBlocked { get => isBlocked; }

        public void SetBlocked(bool isBlocked)
        {
            this.isBlocked = isBlocked;
        }
    }
}
