/*
 * Drives three independent three-way selectors for where the load sits: longitudinal (front,
 * center, back), lateral (left, center, right) and vertical (top, uniform, bottom).
 * InitializeComponent stores the descriptor and preselects one button per axis from the
 * POSITION_CHARGE, LAT_POSITION_CHARGE and VERT_POSITION_CHARGE exercise parameters. ShowComponent
 * hooks OnClickPIButton to the click events of all nine buttons' HCOM_PI_Value components, and
 * OnDisable unhooks them. A click changes only the highlight within its own axis. Subscription and
 * unsubscription are gated on Available, which CheckCategoryAvailability takes from the vehicle's
 * AllowableLoad check; the preselection is not gated.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_ChargePosition : InstructorHComponent
    {
        [Inject] private IContextService _contextService;
        [Inject] private IVehicleService _vehicleService;

        /// <summary>
        /// Must be assigned by InitializeComponent before ShowComponent, OnClickPIButton or
        /// OnDisable dereference it.
        /// </summary>
        private HDES_PI_ChargePosition chargePositionDescriptor;

        /// <summary>
        /// Each branch touches only the three buttons of the clicked button's axis, so choosing
        /// Left keeps the longitudinal and vertical selections as they were. The chain is tested in
        /// axis order, and the first reference match wins. A null sender, or one that is not among
        /// the nine buttons, changes nothing.
        /// </summary>
        void OnClickPIButton(Selectable obj)
        {
            if (obj != null)
            {
                // Frontal longitudinal charge position
                if (obj == chargePositionDescriptor.LongitudinalChargeFrontalButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, false);
                }
                // center longitudinal load position
                else if (obj == chargePositionDescriptor.LongitudinalChargeCenterButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, false);
                }
                // back longitudinal charge position
                else if (obj == chargePositionDescriptor.LongitudinalChargeBackButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, true);
                }
                // left lateral charge position
                else if (obj == chargePositionDescriptor.LateralChargeLeftButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, false);
                }
                // center lateral load position
                else if (obj == chargePositionDescriptor.LateralChargeCenterButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, false);
                }
                // right lateral charge position
                else if (obj == chargePositionDescriptor.LateralChargeRightButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, true);
                }
                // vertical charge on top (over the roof)
                else if (obj == chargePositionDescriptor.VerticalChargeTopButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, false);
                }
                // vertical charge uniformly distributed
                else if (obj == chargePositionDescriptor.VerticalChargeUniformButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, true);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, false);
                }
                // vertical charge to the bottom
                else if (obj == chargePositionDescriptor.VerticalChargeBottomButton)
                {
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, false);
                    ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, true);
                }
            }
        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (!Available)
                return;

            // All nine buttons share one handler, which tells them apart by the Selectable passed
            // with the event. Every button hooked here must also be unhooked in OnDisable, or its
            // handler stays attached after the component is disabled.
            chargePositionDescriptor.LongitudinalChargeFrontalButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.LongitudinalChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.LongitudinalChargeBackButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);

            chargePositionDescriptor.LateralChargeRightButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.LateralChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.LateralChargeLeftButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);

            chargePositionDescriptor.VerticalChargeTopButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.VerticalChargeUniformButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.VerticalChargeBottomButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
        }

        /// <summary>
        /// There is no Available check here, so the preselection runs even when the category is
        /// unavailable and the buttons are never hooked. The three keys are read independently into
        /// the reused chargePosition variable, and a missing key or a value outside its case list
        /// leaves that axis untouched. String switch matching is exact and case-sensitive: "MIDDLE"
        /// selects the center button on both the longitudinal and lateral axes, while "middle" or
        /// "CENTER" selects nothing. The vertical axis uses "UNIFORM" rather than "MIDDLE" for its
        /// center button.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            chargePositionDescriptor = (HDES_PI_ChargePosition)descriptor;

            string chargePosition = string.Empty;
            if (_contextService.OriginalExerciseParameteres.TryGetValue("POSITION_CHARGE", out chargePosition))
            {
                switch (chargePosition)
                {
                    case "FRONT":
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, false);
                        break;
                    case "MIDDLE":
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, false);
                        break;
                    case "BACK":
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeFrontalButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeCenterButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LongitudinalChargeBackButton, true);
                        break;
                }
            }

            if (_contextService.OriginalExerciseParameteres.TryGetValue("LAT_POSITION_CHARGE", out chargePosition))
            {
                switch (chargePosition)
                {
                    case "LEFT":
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, false);
                        break;
                    case "MIDDLE":
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, false);
                        break;
                    case "RIGHT":
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeLeftButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeCenterButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.LateralChargeRightButton, true);
                        break;
                }
            }

            if (_contextService.OriginalExerciseParameteres.TryGetValue("VERT_POSITION_CHARGE", out chargePosition))
            {
                switch (chargePosition)
                {
                    case "TOP":
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, false);
                        break;
                    case "UNIFORM":
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, true);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, false);
                        break;
                    case "BOTTOM":
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeTopButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeUniformButton, false);
                        ToggleVisualActivation(chargePositionDescriptor.VerticalChargeBottomButton, true);
                        break;
                }
            }
        }

        protected override void CheckCategoryAvailability()
        {
            // Availability here comes from AllowableLoad() on the remote static info, not from the
            // HUD configuration flag used by the load-level selector.
            Available = _vehicleService.RemoteStaticInfo.AllowableLoad();
        }

        /// <summary>
        /// Runs on Unity's disable message and removes the nine handlers added by ShowComponent. A
        /// new delegate for the same method and instance removes the earlier one, since delegate
        /// equality compares target and method; removing a handler that was never added does
        /// nothing.
        /// </summary>
        void OnDisable()
        {
            if (!Available)
                return;

            chargePositionDescriptor.LongitudinalChargeFrontalButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.LongitudinalChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.LongitudinalChargeBackButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);

            chargePositionDescriptor.LateralChargeRightButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.LateralChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.LateralChargeLeftButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);

            chargePositionDescriptor.VerticalChargeTopButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.VerticalChargeUniformButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargePositionDescriptor.VerticalChargeBottomButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
        }
    }
}
