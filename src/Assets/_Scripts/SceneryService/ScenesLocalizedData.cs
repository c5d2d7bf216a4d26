/*
 * One scenario/localization cell holding a reference to each of six setting assets. GetSetting
 * returns whichever stored asset is of the requested type, and two cells count as equal when their
 * names match.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable]
    public class ScenesLocalizedData
    {
        [SerializeField]
        public string scenary;
        [SerializeField]
        public string localization;
        [SerializeField]
        private Services.EnvironmentService.EnvironmentSetting _envSetting;
        [SerializeField]
        private TrafficSetting _trafficSetting;
        [SerializeField]
        private Services.EnvironmentService.EnviroSkySetting _enviroSkySettings;
        [SerializeField]
        private Services.EnvironmentService.PostProcessing.PostProcessingSetting _postProcessingSetting;
        [SerializeField]
        private Services.EnvironmentService.Shadow.ShadowSetting _shadowSetting;
        [SerializeField]
        private VegetationSetting _vegetationSetting;

        public ScenesLocalizedData(string scenary, string localization)
        {
            this.scenary = scenary;
            this.localization = localization;
        }

        /// <summary>
        /// Compares only the two names and ignores the assets. ScenesData relies on this when
        /// removing entries.
        /// </summary>
        public override bool Equals(object obj)
        {
            var data = obj as ScenesLocalizedData;

            return data != null &&
                   scenary.Equals(data.scenary) &&
                   localization.Equals(data.localization);
        }

        /// <summary>
        /// Tests fields in a fixed order and returns the first assigned asset assignable to T; an
        /// empty field fails the is test. Asking for ScriptableObject itself would return the
        /// environment setting if it is set. Returns null when nothing matches.
        /// </summary>
        public T GetSetting<T>() where T : ScriptableObject
        {
            if (_envSetting is T)
                return _envSetting as T;

            if (_enviroSkySettings is T)
                return _enviroSkySettings as T;

            if (_trafficSetting is T)
                return _trafficSetting as T;

            if (_postProcessingSetting is T)
                return _postProcessingSetting as T;

            if (_shadowSetting is T)
                return _shadowSetting as T;

            if (_vegetationSetting is T)
                return _vegetationSetting as T;
            
            return null;
        }
    }
}
