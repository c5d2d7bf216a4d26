/*
 * Drives a five-way load-level selector on the instructor HUD, with the 0, 25, 50, 75 and 100
 * buttons kept so that one is shown active. InitializeComponent stores the descriptor and, when
 * the category is available, preselects a button from the WEIGHT_CHARGE exercise parameter.
 * ShowComponent then hooks OnClickPIButton to each button's HCOM_PI_Value click event, and
 * OnDisable unhooks it. A click only moves the visual highlight; nothing here writes the chosen
 * level back to the context or vehicle services. The Available flag, which this class sets in
 * CheckCategoryAvailability, gates the preselection, the subscription and the unsubscription.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_ChargeLevel : InstructorHComponent
    {
        [Inject] private IContextService _contextService;
        [Inject] private IVehicleService _vehicleService;

        /// <summary>
        /// ShowComponent, OnClickPIButton and OnDisable all dereference this, so
        /// InitializeComponent must run before them; it is assigned ahead of the Available check so
        /// it is set either way.
        /// </summary>
        private HDES_PI_ChargeLevel chargeLevelDescriptor;

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (!Available)
                return;

            // Each += adds one subscription. OnDisable removes it with a new delegate, and that
            // works because delegate equality compares method and target. Calling ShowComponent
            // twice without an OnDisable in between adds a second subscription per button.
            chargeLevelDescriptor.Charge00Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargeLevelDescriptor.Charge25Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargeLevelDescriptor.Charge50Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargeLevelDescriptor.Charge75Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
            chargeLevelDescriptor.Charge100Button.GetComponent<HCOM_PI_Value>().OnClickPIButton += new System.Action<Selectable>(OnClickPIButton);
        }

        /// <summary>
        /// Parses WEIGHT_CHARGE with the invariant culture, so a dot is the decimal separator on
        /// any machine, then compares using exact float equality. That is reliable because 0, 0.25,
        /// 0.5, 0.75 and 1 are exact binary fractions: "0.5" and "0.50" both parse to 0.5f and
        /// light Charge50Button. A missing key, an unparsable string or any other number, such as
        /// "0.3", matches no branch and leaves all five buttons as they were.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            chargeLevelDescriptor = (HDES_PI_ChargeLevel)descriptor;

            if (!Available)
                return;

            string loadLevel = string.Empty;
            if(_contextService.OriginalExerciseParameteres.TryGetValue("WEIGHT_CHARGE", out loadLevel))
            {
                float level;
                if (float.TryParse(loadLevel, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out level))
                {
                    if (level == 0.0f)
                    {
                        ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, true);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                    }
                    else if (level == 0.25f)
                    {
                        ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, true);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                    }
                    else if (level == 0.50f)
                    {
                        ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, true);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                    }
                    else if (level == 0.75f)
                    {
                        ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, true);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                    }
                    else if (level == 1.00f)
                    {
                        ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                        ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, true);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the five buttons mutually exclusive by turning the clicked one on and the other
        /// four off. A null sender, or one that is not among the five, changes nothing.
        /// </summary>
        private void OnClickPIButton(Selectable obj)
        {
            if (obj != null)
            {
                // back charge load level
                if (obj == chargeLevelDescriptor.Charge00Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                // low load level
                else if (obj == chargeLevelDescriptor.Charge25Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                // medium load level
                else if (obj == chargeLevelDescriptor.Charge50Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                // high load level
                else if (obj == chargeLevelDescriptor.Charge75Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, true);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, false);
                }
                // maximun load level
                else if (obj == chargeLevelDescriptor.Charge100Button)
                {
                    ToggleVisualActivation(chargeLevelDescriptor.Charge00Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge25Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge50Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge75Button, false);
                    ToggleVisualActivation(chargeLevelDescriptor.Charge100Button, true);
                }
            }
        }

        protected override void CheckCategoryAvailability()
        {
            // Availability follows the AllowableLoadLevel flag in the vehicle's HUD configuration
            // parameters.
            Available = _vehicleService.RemoteStaticInfo.HudConfigurationParameters.AllowableLoadLevel;
        }

        /// <summary>
        /// Unity calls this when the component is disabled. It returns early under the same
        /// Available condition as ShowComponent, so the two stay paired.
        /// </summary>
        void OnDisable()
        {
            if (!Available)
                return;

            chargeLevelDescriptor.Charge00Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargeLevelDescriptor.Charge25Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargeLevelDescriptor.Charge50Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargeLevelDescriptor.Charge75Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
            chargeLevelDescriptor.Charge100Button.GetComponent<HCOM_PI_Value>().OnClickPIButton -= new System.Action<Selectable>(OnClickPIButton);
        }

    }
}
