using System;
using System.Collections.Generic;
using TellaDor.Services.SceneryService;
using UnityEngine.Rendering.PostProcessing;

// The project's post-processing settings of a scenery: the profile to use for each time of day.
namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    [Serializable]
    public class PostProcessingSetting : ScenerySetting
    {
        [Serializable]
        public class DaytimeProfile
        {
            public EnvironmentParams.TDaytime Daytime;
            public PostProcessProfile Profile;
        }

        public List<DaytimeProfile> Profiles = new List<DaytimeProfile>();

        public PostProcessProfile GetProfile(EnvironmentParams.TDaytime daytime)
        {
            DaytimeProfile entry = Profiles.Find(p => p.Daytime == daytime);
            return entry != null ? entry.Profile : null;
        }
    }
}
