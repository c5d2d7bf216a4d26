/*
 * Shows the traffic component only when the product model enables entity crossings, and hides the
 * train option unless the current exercise scenario is flagged as having a train rail.
 * Initialization resolves that flag once from the exercise parameters, and each show applies it by
 * deactivating the parent object of the train selectable.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System.Linq;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_Traffic : InstructorHComponent
    {
        [Inject]
        private IConfiguration _configuration;

        [Inject]
        private IContextService _contextService;

        private HDES_PI_Traffic trafficDescriptor;
        private bool _trainRailAvailable;

        protected override void CheckCategoryAvailability()
        {
            Available = _configuration.ProductModel.ProductEnableEntitiesCrossing;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            trafficDescriptor = (HDES_PI_Traffic)descriptor;

            if (!Available)
                return;
            
            CheckTrainRailAvailability();
        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (!Available)
                return;
            
            if(!_trainRailAvailable)
                trafficDescriptor.TrainSelectable.transform.parent.gameObject.SetActive(false);
        }

        private void CheckTrainRailAvailability()
        {
            string scene = string.Empty;
            // When no SCENARIO parameter exists the flag stays false, so the train option is
            // hidden; First throws if the scenario value has no matching entry in the parameter
            // database.
            if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene))
            {
                var param = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO");
                ExerciseParamValue scenario = param.Values.First(x => x.Value.Equals(scene));
                _trainRailAvailable = scenario.HasTrainRail.Equals("1");
            }
        }
    }
}
