/*
 * Toggles vehicle doors from two buttons while the module is enabled. In WithMainDoor mode,
 * separate presses toggle the main door and the secondary doors. In the other mode, the secondary
 * button's press time goes to a SignalTime with a 2-second threshold, and ToogleAll runs depending
 * on that signal and on whether any door is open.
 */
using System;
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class DoorsInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int openMainDoor = 122;
        [ActionIdProperty(typeof(RewiredActions))]
        public int openOthersDoors = 123;
        /// <summary>
        /// Chooses which of the two handlers Update runs.
        /// </summary>
        public Mode mode = Mode.WithMainDoor;

        protected IDoorCollection doors;
        private SignalTime buttonTimeHandler;
        private const float LONG_PRESSED_TIME = 2f;

        public override void Init(Vehicle v, IInputService inputService)
        {
            doors = v.GetInteriorComponent<IDoorCollection>();
            base.Init(v, inputService);
            // The SignalTime is created after base.Init, and AllSecondaries needs it.
            buttonTimeHandler = new SignalTime(LONG_PRESSED_TIME);
        }

        public override void Update()
        {
            // enabled starts false, so doors react only after something sets it.
            if (!enabled)
                return;

            if (mode == Mode.WithMainDoor)
                WithMainDoor();
            else
                AllSecondaries();
        }

        /// <summary>
        /// Virtual so that DoorsWithRampInput can replace how the main-door mode works.
        /// </summary>
        protected virtual void WithMainDoor()
        {
            if (inputService.GetButtonDown(openMainDoor))
            {
                doors.ToogleMainDoor();
            }

            if (inputService.GetButtonDown(openOthersDoors))
            {
                doors.ToogleSecondaryDoors();
            }
        }

        /// <summary>
        /// The press time is fed in on every call. When a door is open, only IsShortTimePulse
        /// toggles all the doors. When every door is closed, either IsShortTimePulse or IsLongTime
        /// toggles them.
        /// </summary>
        private void AllSecondaries()
        {
            buttonTimeHandler.SetSignalTime(inputService.GetButtonTimePressed(openOthersDoors));

            if (doors.IsAnyOpen())
            {
                if (buttonTimeHandler.IsShortTimePulse)
                {
                    doors.ToogleAll();
                }
            }
            else if (!doors.IsAnyOpen())
            {
                if (buttonTimeHandler.IsShortTimePulse || buttonTimeHandler.IsLongTime)
                {
                    doors.ToogleAll();
                }
            }
        }

        public enum Mode
        {
            WithMainDoor,
            AllDoorsAreSecondaries
        }
    }
}
