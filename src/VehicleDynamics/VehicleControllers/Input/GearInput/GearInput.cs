/*
 * Turns gear-lever, preselector and automatic-mode buttons into calls on the vehicle's IGearbox
 * and IGearPreselector. Each Update asks the gearbox whether it is manual: manual boxes take
 * preselector and sequential shifts, and other boxes take automatic mode choices. The manual gear
 * set by the stick is not polled. It is re-evaluated on Init, when the vehicle service completes a
 * spawn, when a ClutchBroken breakdown is repaired, and whenever any stick button is pressed.
 * Dispose undoes the button and event subscriptions made in Init.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine.Serialization;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class GearInput : BaseInputModule
    {
        [FormerlySerializedAs("hasManualGearShift")]
        public bool hasManualPreselectorShift = true;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int secuencialGearNeutral = 47;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int secuencialGearEnabled = 379;
        /// <summary>
        /// Hold time, in the units GetButtonTimePressed returns, beyond which the neutral button
        /// preselects neutral instead of clearing the preselected gear.
        /// </summary>
        private readonly float secuencialGearNeutralLongPressedTime = 0.5f;

        public bool hasAutomaticGearShift = true;
        /// <summary>
        /// Each entry maps a set of buttons that must all be held to a gear value, and list order
        /// decides which entry wins.
        /// </summary>
        public List<SeveralInputToValue> gearStick;
        public InputToValue[] gearShift;
        [FormerlySerializedAs("gearShiftUnit")]
        public List<InputToValue> preselectorShiftUnit;
        public List<InputToValue> automaticStick;
        public List<InputToValue> automaticShiftUnit;

        private MotorVehicle motorVehicle;
        /// <summary>
        /// Holds every distinct button id used by gearStick. It is built in SubscribeToActions and
        /// walked again by Dispose to unsubscribe.
        /// </summary>
        private HashSet<int> gearStickActionsId;

        private IGearbox gearbox;
        private IGearPreselector preselector;

        /// <summary>
        /// Filled by Zenject injection, and it must be set before Init because SubscribeToEvents
        /// dereferences it.
        /// </summary>
        [Inject] IVehicleService vehicleService;

        /// <summary>
        /// Order matters here: accessors are fetched before anything reads gearbox, and the final
        /// call sets the initial manual gear from whatever stick buttons are already held.
        /// </summary>
        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            GetAccessors(v);
            SubscribeToEvents();
            SubscribeToActions();
            UpdateManualGearByGearStick();
        }

        private void SubscribeToEvents()
        {
            vehicleService.OnCompletedSpawn += UpdateManualGearByGearStick;
            // This listens to the main vehicle's breakdown controller, not to the one on the
            // vehicle passed to Init.
            vehicleService.MainVehicle.BreakdownController.OnRepaired += OnCluthRepair;
        }

        private void OnCluthRepair(VehicleDynamics.Breakdown.Breakdown breakdown)
        {
            if (breakdown.Id == Id.ClutchBroken)
                UpdateManualGearByGearStick();
        }

        private void GetAccessors(Vehicle v)
        {
            // gearbox and preselector are looked up only when at least one of the two flags is
            // set.
            if (hasManualPreselectorShift || hasAutomaticGearShift)
            {
                motorVehicle = (MotorVehicle)v;
                gearbox = motorVehicle.GetInteriorComponent<IGearbox>();
                preselector = v.GetInteriorComponent<IGearPreselector>();
            }
        }

        public override void Update()
        {
            if (!enabled)
                return;

            SetGearbox();
        }

        private void SetGearbox()
        {
            if (IsManual())
            {
                SetPreselectorShift();
                SetGearShift();
            }
            else
            {
                SetAutomaticGear();
                SetAutomaticModeShift();
            }
        }

        protected void SetManualGear()
        {
            // Picks the first entry whose buttons are all held. Example: with entries {A,B} to 3
            // and then {A} to 1, holding A and B sets gear 3, and holding only A sets gear 1. An
            // entry with no buttons matches at once.
            foreach (SeveralInputToValue item in gearStick)
            {
                var all = true;
                foreach (var actionId in item.actionsId)
                {
                    if (IsButton(actionId) == false)
                    {
                        all = false;
                        break;
                    }
                }

                if (all)
                {
                    var shifted = gearbox.SetManualGear(item.value);
                    // A preselected gear is cleared only when the gearbox reports that the shift
                    // happened.
                    if (shifted)
                        preselector.ResetPreseletedGear();

                    break;
                }
            }
        }

        protected void SetPreselectorShift()
        {
            if (!hasManualPreselectorShift)
                return;

            var pressedTime = inputService.GetButtonTimePressed(secuencialGearNeutral);
            // A time under 0.01 counts as not held, and the preselector then follows the enable
            // button and the preselectorShiftUnit buttons. A short hold, e.g. 0.3, clears the
            // preselection each frame. A hold past 0.5, e.g. 0.8, preselects neutral.
            if (pressedTime < 0.01f)
            {
                preselector.SetPreselectedGearEnabled(IsButton(secuencialGearEnabled));
                SetListValue(preselectorShiftUnit, preselector.PreselectGear);
            }
            else if (pressedTime < secuencialGearNeutralLongPressedTime)
            {
                preselector.ResetPreseletedGear();
            }
            else if (pressedTime > secuencialGearNeutralLongPressedTime)
            {
                preselector.PreselectNeutral();
            }
        }

        private void SetGearShift()
        {
            // There is no break here, so every entry whose button went down this frame shifts the
            // gearbox, in array order.
            foreach (var item in gearShift)
            {
                if (IsButtonDown(item.actionId))
                    gearbox.ShiftManualGear(item.value);
            }
        }

        private void SetAutomaticGear()
        {
            // Only the first held entry sets the mode, and this runs whatever
            // hasAutomaticGearShift is set to.
            foreach (var item in automaticStick)
            {
                if (IsButton(item.actionId))
                {
                    gearbox.SetAutomaticMode(item.value);
                    break;
                }
            }
        }

        private void SetAutomaticModeShift()
        {
            if (!hasAutomaticGearShift)
                return;

            foreach (var item in automaticShiftUnit)
            {
                if (IsButtonDown(item.actionId))
                {
                    gearbox.ShiftAutomaticMode(item.value);
                    break;
                }
            }
        }

        private bool IsManual()
        {
            return gearbox.IsManual();
        }

        private void SubscribeToActions()
        {
            gearStickActionsId = new HashSet<int>();
            foreach (var item in gearStick)
            {
                foreach (var actionId in item.actionsId)
                {
                    gearStickActionsId.Add(actionId);
                }
            }

            foreach (var actionId in gearStickActionsId)
            {
                inputService.SubscribeButtonPressed(OnGearStickModified, actionId);
            }
        }

        public override void Dispose()
        {
            // A null inputService means Init never ran, so there is nothing to unsubscribe.
            if (inputService == null)
                return;

            foreach (var actionId in gearStickActionsId)
            {
                inputService.UnsubscribeButtonPressed(OnGearStickModified, actionId);
            }

            if (vehicleService != null)
            {
                vehicleService.OnCompletedSpawn -= UpdateManualGearByGearStick;
                vehicleService.MainVehicle.BreakdownController.OnRepaired -= OnCluthRepair;
            }
        }

        private void UpdateManualGearByGearStick()
        {
            // Skipped while the module is disabled or the gearbox is not manual, so a stick move
            // in automatic mode changes nothing.
            if (enabled && IsManual())
                SetManualGear();
        }

        private void OnGearStickModified(InputEventData obj)
        {
            UpdateManualGearByGearStick();
        }
    }
}
