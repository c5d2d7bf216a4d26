/*
 * Builds, for each scene, a lookup from setting type to a scenery setting asset, chosen by the
 * exercise's SCENARIO parameter and the configured country. InitializeInScene first settles the
 * scenario and localization names, using DEFAULT for any unknown one. Then, for six setting types,
 * it takes the DEFAULT/DEFAULT asset from ScenesData and, when a more specific pair applies,
 * stores a copy of the default with that pair's non-null fields written over it. GetScenerySetting
 * reads the lookup between InitializeInScene and FinalizeInScene; finalizing sets the lookup to
 * null, so reads before the next init would throw.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening.Plugins;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using Zenject;
using TellaDor;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    public class SceneryService : AbstractService, ISceneryService
    {
        #region Fields and Properties

        private const string LogTag = "SceneryService";

        [Inject] private IContextService _contextService;
        [Inject] private IConfiguration _configuration;

        [Inject] private ScenesData _scenesData;

        private const string Default = "DEFAULT";
        private string _scenary;
        private string _localization;

        /// <summary>
        /// Keyed by the exact setting class, so GetScenerySetting&lt;T&gt; only finds an entry when
        /// T is one of the six types configured in InitializeInScene.
        /// </summary>
        private Dictionary<Type, IScenerySetting> _dictionary = new Dictionary<Type, IScenerySetting>();
        
        #endregion

        #region Interface methods

        override public event ServiceReady OnServiceReady;
        override public event ServiceInitializationFailed OnServiceFailed;
        
        public SceneryService(ServiceHelper serviceHelper) : base(serviceHelper)
        {
        }

        #endregion

        #region Service methods

        internal void InitializeInScene()
        {
            // Recreated because FinalizeInScene nulls it, and because ConfigSetting uses Add,
            // which would throw on a key left from an earlier run.
            _dictionary = new Dictionary<Type, IScenerySetting>();
            // Must run before the ConfigSetting calls, which read _scenary and _localization.
            GetScenaryLocalization();
            
            ConfigSetting<EnvironmentSetting>();
            ConfigSetting<EnviroSkySetting>();
            ConfigSetting<TrafficSetting>();
            ConfigSetting<PostProcessingSetting>();
            ConfigSetting<ShadowSetting>();
            ConfigSetting<VegetationSetting>();
            
            // Readiness is raised only after all six types have been looked up.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// The exercise configuration is ignored; the scenario comes from the context service's
        /// parameters instead.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            InitializeInScene();
        }

        public void FinalizeInScene()
        {
            _dictionary.Clear();
            _dictionary = null;
        }

        public void OnExerciseEndInScene()
        {
        }

        #endregion
        
        #region Auxiliar methods
        
        public T GetScenerySetting<T>()
        {
            System.Type t = typeof(T);

            // Any type that isn't configured, or whose default and specific assets were both
            // missing, gives default(T) (null for these classes) and a warning.
            if (!_dictionary.ContainsKey(t))
            {
                Debug.LogWarning($"{LogTag} No existe setting definido para {t}");
                return default(T);
            }

            return (T) _dictionary[t];
        }
        
        private void GetScenaryLocalization()
        {
            // A missing SCENARIO key, or a name not found after upper-casing, falls back to
            // DEFAULT. For example, "city" is kept as CITY only if the scenario list holds CITY.
            if (!_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out _scenary) || !_scenesData.ScenaryContains(_scenary.ToUpper()))
            {
                Debug.LogWarning("SceneryService No existe " + _scenary?.ToUpper() + " por lo tanto se establece escenario DEFAULT");
                _scenary = Default;
            }
            else
            {
                _scenary = _scenary.ToUpper();
            }
            // The country is upper-cased before the lookup. An empty country, or one whose
            // upper-cased name isn't listed, falls back to DEFAULT.
            _localization = _configuration.Country?.ToUpper();

            if (_configuration.Country == "" || !_scenesData.LocalizationContains(_localization))
            {
                Debug.LogWarning("SceneryService No existe " + _localization + " por lo tanto se establece localizacion DEFAULT");
                _localization = Default;
            }
            else
            {
                _localization = _localization.ToUpper();
            }
        }
        
        /// <summary>
        /// Obtiene el setting apropiado a usar.
        /// </summary>
        private void ConfigSetting<T>() where T : ScenerySetting
        {
            //Obtiene el setting por default
            T settingDefault = _scenesData.GetSetting<T>(Default, Default);

            // Uses Unity's object-to-bool conversion, so a missing or destroyed asset counts as
            // absent.
            if (!settingDefault)
                Debug.LogWarning($"{LogTag} No existe {typeof(T)} default ");
            else
                _dictionary.Add(typeof(T), settingDefault);

            if (_scenary == Default && _localization == Default)
            {
                //Si es Escenario y Localization son Default, no hay mas que revisar.
                return;
            }

            //Obtiene el setting del escenario y localizacion
            T settingTemp = _scenesData.GetSetting<T>(_scenary, _localization);

            if (!settingTemp)
            {
                //Si instanceSetting es null es que no existe la configuracion, muestra una advertencia  y retorna el setting por default
                Debug.LogWarning($"{LogTag} No existe {typeof(T)} para la configuracion " + _scenary + " " + _localization);
                return;
            }

            // When a default exists, a merged copy replaces it in the lookup, leaving the default
            // asset itself unchanged. Otherwise the specific asset is stored as is.
            if (_dictionary.ContainsKey(typeof(T)))
                _dictionary[typeof(T)] = OverrideSetting<T>(settingDefault, settingTemp);
            else
                _dictionary.Add(typeof(T), settingTemp);
        }

        
        /// <summary>
        /// Sobreescribe los valores de la instancia settingDefault con los valores que no sean null de la instancia settingToOverride.
        /// Los campos de la instancia settingToOverride con valores null, son ignorados.
        /// </summary>
        private T OverrideSetting<T>(T settingDefault, T settingToOverride) where T : ScriptableObject
        {
            // Instantiate clones the default, so the writes below go to the copy and not to the
            // shared asset.
            T result = UnityEngine.Object.Instantiate(settingDefault);

            // Fields of the two objects are paired by their position in these arrays. The pairs
            // line up when both objects have the same runtime type.
            var fieldsDefault = result.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            var fieldsOverride = settingToOverride.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

            for (int ixFields = 0; ixFields < fieldsDefault.Length; ixFields++)
            {
                var val = fieldsOverride[ixFields].GetValue(settingToOverride);
                // Value-type fields come back boxed and are never null, so they are always copied.
                // For example, a float of 0 in the override replaces a default of 5. Only
                // reference fields that are null keep the default.
                if (val == null)
                {
                    //Si el valor es null, no se hace nada para mantener el valor del default.
                    continue;
                }

                fieldsDefault[ixFields].SetValue(result, val);
            }

            return result;
        }
        #endregion
    }
}
