/*
 * Keeps a list of extended ground materials tied to the VPGroundMaterialManager's ground materials
 * and passes weather changes to each of them. On enable, each extended material looks up its
 * GroundMaterial by physic material, runs Setup on it and is stored in that material's customData.
 * Weather, tire chains and snow thickness all end in UpdateGoundMaterial, which calls SetWeather
 * on every entry. Any snow level other than Snow0 takes priority: plain weather changes are
 * recorded but not applied while snow is on. currentWeather, currentWeatherIntensity and
 * lastWeather carry state between these calls so each can restore what the others changed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;
using ThicknessSnowMode = TellaDor.Services.EnvironmentService.ThicknessSnowMode;

namespace VehicleDynamics
{
    [RequireComponent(typeof(VPGroundMaterialManager))]

    public class ExtendedGroundMaterialManager : MonoBehaviour
    {
        /// <summary>
        /// When this is left unassigned in the inspector, OnEnable fills it from the same
        /// GameObject; RequireComponent makes sure that component exists.
        /// </summary>
        [SerializeField] private VPGroundMaterialManager groundManager;
        public List<ExtendedGroundMaterial> extendedGroundMaterials;
        /// <summary>
        /// Holds the weather to restore when chains come off; the guard in UpdateWeatherWithChains
        /// stops it from ever holding Chains.
        /// </summary>
        private WeatherGroundMaterialData.Weather lastWeather;
        private bool chains = false;
        private WeatherGroundMaterialData.Weather currentWeather = WeatherGroundMaterialData.Weather.Dry;
        /// <summary>
        /// A value of -1 means no intensity has been received yet; the snow and chains paths check
        /// for a negative value before reusing it.
        /// </summary>
        private float currentWeatherIntensity = -1;
        private ThicknessSnowMode currentSnowLevel = ThicknessSnowMode.Snow0;

        public GroundMaterial[] GroundMaterials => this.groundManager.groundMaterials;

        public void OnEnable()
        {
            if (groundManager == null) groundManager = GetComponent<VPGroundMaterialManager>();
            InitExtendedList();
        }

        /// <summary>
        /// OnEnable calls this every time the component is enabled, so Setup and the customData
        /// link run again after each re-enable.
        /// </summary>
        private void InitExtendedList()
        {
            foreach (var extendedGroundMaterial in extendedGroundMaterials)
            {
                GroundMaterial groundMaterial = GetGroundMaterial(extendedGroundMaterial.physicMaterial);
                extendedGroundMaterial.Setup(groundMaterial);
                // Putting the extended object on the GroundMaterial lets code that only holds the
                // ground material reach it.
                groundMaterial.customData = extendedGroundMaterial;
            }
        }

        public void UpdateWeather(WeatherGroundMaterialData.Weather weather, float intensity)
        {
            // While snow covers the ground, the snow material stays in place. The weather is only
            // stored, so UpdateSnowLevel can reapply it when snow returns to Snow0.
            if (currentSnowLevel == ThicknessSnowMode.Snow0)
            {
                UpdateGoundMaterial(weather, intensity);
            }
            currentWeather = weather;
            currentWeatherIntensity = intensity;
        }

        public void UpdateWeatherWithChains(bool state)
        {
            chains = state;
            // Without this guard, turning chains on twice would store Chains here, and removing
            // the chains would not bring back the real weather.
            if (currentWeather != WeatherGroundMaterialData.Weather.Chains) lastWeather = currentWeather;

            if (chains)
            {
                // Chains change the ground only on icy weather; on any other weather, turning them
                // on just sets the flag. Example: on Icy, chains on applies Chains at 0.5; chains
                // off then restores Icy at intensity 0.5.
                if (currentWeather == WeatherGroundMaterialData.Weather.Icy)
                {
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Chains, 0.5f);
                    currentWeather = WeatherGroundMaterialData.Weather.Chains;
                    currentWeatherIntensity = 0.5f;
                }
            }
            else
            {
                if (currentSnowLevel == ThicknessSnowMode.Snow0)
                    UpdateGoundMaterial(lastWeather, currentWeatherIntensity >= 0 ? currentWeatherIntensity : 0.5f);
                currentWeather = lastWeather;
            }
        }

        public void UpdateSnowLevel(ThicknessSnowMode snowLevel)
        {
            // Each snow level maps to its matching Weather at a fixed intensity of 0.5; other
            // values change no material but are still stored below.
            switch (snowLevel)
            {
                case ThicknessSnowMode.Snow0:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Dry, 0.5f);
                    break;
                case ThicknessSnowMode.Snow15:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow15, 0.5f);
                    break;
                case ThicknessSnowMode.Snow30:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow30, 0.5f);
                    break;
                case ThicknessSnowMode.Snow40:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow40, 0.5f);
                    break;
                default:
                    break;
            }
            currentSnowLevel = snowLevel;
            // Going back to Snow0 first applies Dry, then reapplies the stored weather if one was
            // ever received; with no weather yet, the ground stays Dry.
            if (currentSnowLevel == ThicknessSnowMode.Snow0 && currentWeatherIntensity >= 0)
            {
                UpdateGoundMaterial(currentWeather, currentWeatherIntensity);
            }
        }
        public void UpdateGoundMaterial(WeatherGroundMaterialData.Weather weather, float intensity)
        {
            foreach (var ext in extendedGroundMaterials)
            {
                ext.SetWeather(weather, intensity);
            }
        }

        /// <summary>
        /// Asks the vehicle physics manager with a hit that carries only the physic material, and
        /// passes null as the first argument.
        /// </summary>
        public GroundMaterial GetGroundMaterial(PhysicMaterial physicMaterial)
        {
            return this.groundManager
              .GetGroundMaterial(null, new GroundMaterialHit() { physicMaterial = physicMaterial });
        }

        /// <summary>
        /// Returns null when nothing matches; with duplicates, the first entry wins.
        /// </summary>
        public ExtendedGroundMaterial GetExtendedGroundMaterial(PhysicMaterial physicMaterial)
        {
            return extendedGroundMaterials.FirstOrDefault(w => w.physicMaterial == physicMaterial);
        }

        public ExtendedGroundMaterial GetExtendedGroundMaterial(string name)
        {
            return extendedGroundMaterials.FirstOrDefault(w => w.name == name);
        }

        /// <summary>
        /// A null list counts as valid, and so does an empty one; otherwise every entry must report
        /// itself valid.
        /// </summary>
        public bool IsValid()
        {
            if (extendedGroundMaterials == null)
                return true;
            return extendedGroundMaterials.TrueForAll(w => w.IsValid());
        }

        public PhysicMaterial[] GetExistentPhysicMaterials()
        {
            // Distinct drops physic materials that several ground materials share.
            return GroundMaterials.Select(t => t.physicMaterial).Distinct().ToArray();
        }
    }
}
