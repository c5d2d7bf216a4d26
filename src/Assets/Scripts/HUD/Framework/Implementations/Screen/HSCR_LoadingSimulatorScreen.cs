/*
 * Shows loading progress from an orchestrator passed in as screen data, plus the name of each
 * bundle the bundle service loads. PostInject subscribes to the bundle event, ShowScreen
 * subscribes to progress, and OnDisable removes both. Both handlers write labelInformation, so the
 * latest event wins.
 */
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
#pragma warning disable 618
namespace TellaDor.HUD
{
    public class HSCR_LoadingSimulatorScreen : AbstractHScreen // Note: AbstractHScreen
    {
        public Scrollbar progressBar;
        public Text labelInformation;

        private GlobalOrchestratorFromList _orchestrator;
        private IBundleService _bundleService;

        public bool ShowMonitorBackground;

        /// <summary>
        /// Zenject calls this after injection. The localization service it receives is not kept.
        /// </summary>
        [Inject]
        private void PostInject(ILocalizationService localization, IBundleService bundleService)
        {
            _bundleService = bundleService;
            _bundleService.OnLoadingBundle += _bundleService_OnLoadingBundle;
        }

        private void _bundleService_OnLoadingBundle(string bundleName)
        {
            labelInformation.text = "Bundle : " + bundleName;
        }

        void HandleOnLoadProgress(string message, float progress)
        {
            // With no progress bar, the message is dropped as well. Scrollbar size runs from 0 to
            // 1.
            if (ObjectUtil.IsNotNull(progressBar))
            {
                progressBar.size = progress;
                labelInformation.text = message;
            }
        }
        private void OnDisable()
        {
            if (ObjectUtil.IsNotNull(_orchestrator))
                _orchestrator.OnLoadProgress -= HandleOnLoadProgress;

            // Nothing in this class adds the bundle handler again, so after a disable the bundle
            // label stops updating.
            if (ObjectUtil.IsNotNull(_bundleService))
                _bundleService.OnLoadingBundle -= _bundleService_OnLoadingBundle;
        }

        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);

            // Data of another type, or null, leaves the progress event unsubscribed.
            var data = screenData as GlobalOrchestratorScreenData;
            if (ObjectUtil.IsNotNull(data))
            {
                _orchestrator = data.GlobalOrchestrator;
                _orchestrator.OnLoadProgress += HandleOnLoadProgress;
            }
        }

        public override bool MustShowMonitorBackground()
        {
            return ShowMonitorBackground;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }
}
