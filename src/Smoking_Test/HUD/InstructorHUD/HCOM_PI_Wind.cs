/*
 * Keeps an instructor wind panel's intensity and direction toggles in step with the environment
 * services, and drops the direction category when the product has no wind panel.
 * CheckCategoryAvailability sets Available from the product model, and both InitializeComponent
 * and ShowComponent branch on it. When available, InitializeComponent subscribes to
 * direction-change and wind-configuration events and then pushes the current intensity and
 * direction into the toggles. OnDisable removes both handlers.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_Wind : InstructorHComponent
    {
        private HDES_PI_Wind _windDescriptor;

        [Inject]
        private IEnvironmentService environmentService;

        [Inject]
        private IPhysicEnvironmentService physicEnvironment;

        [Inject]
        private IConfiguration _configuration;


        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            // On every show of a product without a wind panel, the direction category is removed
            // again; the null check in RemoveWindDirectionCategory guards that call.
            if (!Available)
            {
                RemoveWindDirectionCategory();
            }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _windDescriptor = (HDES_PI_Wind)descriptor;

            if (!Available) return;

            physicEnvironment.OnChangeWindDirection += SetCurrentWindDirection;
            environmentService.OnWindConfiguration += OnWindConfiguration;

            SetCurrentWindIntensity(environmentService.EnvironmentConfig.CurrentIntensityWind);
            SetCurrentWindDirection(physicEnvironment.CurrentWindDirection);
        }

        private void RemoveWindDirectionCategory()
        {
            if (_windDescriptor.FrontDirectionSelectable == null) return;
            // The front toggle's third ancestor is taken as the whole direction category; it is
            // deactivated first because Destroy only takes effect at the end of the frame.
            _windDescriptor.FrontDirectionSelectable.transform.parent.parent.parent.gameObject.SetActive(false);
            Destroy(_windDescriptor.FrontDirectionSelectable.transform.parent.parent.parent.gameObject);
        }

        /// <summary>
        /// The direction argument is ignored here; direction toggles change only through
        /// OnChangeWindDirection.
        /// </summary>
        private void OnWindConfiguration(EnvironmentParams.TIntensity intensity, EnvironmentParams.TDirection direction)
        {
            SetCurrentWindIntensity(intensity);
        }

        private void SetCurrentWindDirection(PhysicEnvironmentService.WindDirection direction)
        {
            // Sets exactly one direction toggle on, since each selectable is cast to a Toggle; any
            // other enum value leaves the toggles unchanged.
            switch (direction)
            {
                case PhysicEnvironmentService.WindDirection.FRONT:
                    (_windDescriptor.FrontDirectionSelectable as Toggle).isOn = true;
                    break;
                case PhysicEnvironmentService.WindDirection.BACK:
                    (_windDescriptor.BackDirectionSelectable as Toggle).isOn = true;
                    break;
                case PhysicEnvironmentService.WindDirection.RIGHT:
                    (_windDescriptor.RightDirectionSelectable as Toggle).isOn = true;
                    break;
                case PhysicEnvironmentService.WindDirection.LEFT:
                    (_windDescriptor.LeftDirectionSelectable as Toggle).isOn = true;
                    break;
            }
        }

        private void SetCurrentWindIntensity(EnvironmentParams.TIntensity intensity)
        {
            // Same pattern as direction: NONE, LOW, MODERATE or HIGH turns on its toggle, and
            // other values change nothing.
            switch (intensity)
            {
                case EnvironmentParams.TIntensity.NONE:
                    (_windDescriptor.NoneLevelSelectable as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TIntensity.LOW:
                    (_windDescriptor.LowLevelSelectable as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TIntensity.MODERATE:
                    (_windDescriptor.ModerateLevelSelectable as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TIntensity.HIGH:
                    (_windDescriptor.HighLevelSelectable as Toggle).isOn = true;
                    break;
            }
        }

        protected override void CheckCategoryAvailability()
        {
            // Without the wind panel flag, InitializeComponent returns before subscribing, so the
            // toggles keep their prefab state.
            Available = _configuration.ProductModel.ProductHasWindPanel;
        }

        private void FilterItems()
        {
        }

        private void OnDisable()
        {
            // Removing a handler that was never added is harmless in C#, so this also runs cleanly
            // when the component was unavailable.
            physicEnvironment.OnChangeWindDirection -= SetCurrentWindDirection;
            environmentService.OnWindConfiguration -= OnWindConfiguration;
        }
    }
}
