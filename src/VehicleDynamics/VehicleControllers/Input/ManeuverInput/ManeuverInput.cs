/*
 * Feeds one maneuver axis into the IManeuver interior component every Update, without scaling or
 * filtering.
 */
using System;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class ManeuverInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int maneuverId = 235;

        private IManeuver maneuverController;
        /// <summary>
        /// The component is looked up once here, and Update relies on it being present on the
        /// vehicle.
        /// </summary>
        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            maneuverController = v.GetInteriorComponent<IManeuver>();
        }

        public override void Update()
        {
            float value = inputService.GetAxis(maneuverId);
            maneuverController.SetInput(value);
        }
    }
}
