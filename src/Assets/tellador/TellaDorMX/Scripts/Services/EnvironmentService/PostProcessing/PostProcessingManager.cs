using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

// The project's post-processing bridge: puts the scenery's profile for the time of day on the scene's
// post-processing volumes.
namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    public class PostProcessingManager : EnvironmentBridgeManager
    {
        private PostProcessingSetting _setting;

        public PostProcessingManager(ISceneryService sceneryService) : base(sceneryService)
        {
        }

        protected override void OnSceneryServiceReady(IService service)
        {
            _setting = _sceneryService.GetScenerySetting<PostProcessingSetting>();
            SendBridgeReady();
        }

        public override void Apply(EnvironmentParams.TDaytime daytime)
        {
            if (_setting == null)
                return;

            PostProcessProfile profile = _setting.GetProfile(daytime);
            if (profile == null)
                return;

            foreach (PostProcessVolume volume in Object.FindObjectsOfType<PostProcessVolume>())
                volume.sharedProfile = profile;
        }
    }
}
