/*
 * Drives a three-way low, medium and high viscosity selector for the load, keeping one button
 * highlighted at a time. InitializeComponent stores the descriptor and preselects from the
 * CHARGE_VISCOSITY exercise parameter. ShowComponent hooks OnClickPIButton to the three buttons
 * when Available is set, and OnDisable unhooks them under the same condition.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_ChargeViscosity : InstructorHComponent
    {
        [Inject] private IContextService _contextService;
        [Inject] private IVehicleService vehicleService;

        private HDES_PI_ChargeViscosity _chargeViscosityDescriptor;

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (!Available)
                return;

            _chargeViscosityDescriptor.LowViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            _chargeViscosityDescriptor.MidViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            _chargeViscosityDescriptor.HighViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
        }

        /// <summary>
        /// The preselection runs without an Available check. string.Equals here is ordinal and
        /// case-sensitive, so only "HIGH", "MEDIUM" and "LOW" select a button, with "MEDIUM"
        /// mapping to MidViscositySelectable. Any other value, or a missing key, leaves all three
        /// unchanged.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _chargeViscosityDescriptor = (HDES_PI_ChargeViscosity)descriptor;

            string chargeViscosity = string.Empty;
            if(_contextService.OriginalExerciseParameteres.TryGetValue("CHARGE_VISCOSITY", out chargeViscosity))
            {
                if (chargeViscosity.Equals("HIGH"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                else if (chargeViscosity.Equals("MEDIUM"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                else if (chargeViscosity.Equals("LOW"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, true);
                }
            }
        }

        protected override void CheckCategoryAvailability()
        {
            // Availability follows AllowableLoadViscosity() on the vehicle's remote static info.
            Available = vehicleService.RemoteStaticInfo.AllowableLoadViscosity();
        }

        /// <summary>
        /// Must list the same three buttons as ShowComponent, because any button hooked there but
        /// not here keeps calling OnClickPIButton after disable.
        /// </summary>
        void OnDisable()
        {
            if (!Available)
                return;

            _chargeViscosityDescriptor.LowViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            _chargeViscosityDescriptor.MidViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            _chargeViscosityDescriptor.HighViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
        }

        /// <summary>
        /// Selects the clicked button and clears the other two, comparing the sender by reference
        /// against the descriptor's fields. A null or unrecognised sender changes nothing.
        /// </summary>
        void OnClickPIButton(Selectable obj)
        {
            if (obj != null)
            {
                if(obj == _chargeViscosityDescriptor.HighViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                else if(obj == _chargeViscosityDescriptor.MidViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                else if(obj == _chargeViscosityDescriptor.LowViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, true);
                }
            }
        }
    }
}
