/*
 * Switches a shared GroundMaterial's grip and drag to suit the current weather. Setup must run
 * first: it stores the live material and a copy of it, and SetWeather applies the matching weather
 * entry or restores grip and drag from that copy. IsValid reports whether any weather is listed
 * twice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    [System.Serializable]
    public class ExtendedGroundMaterial {

        public string name;
        public PhysicMaterial physicMaterial;
        [Range(0, 1)] public float rough = 0;
        public List<WeatherGroundMaterialData> weathers;
        
        private GroundMaterial groundMaterial;
        /// <summary>
        /// Taken at Setup, before any weather change, so it holds the values to restore.
        /// </summary>
        private GroundMaterial groundMaterialWithoutModifying;

        public void Setup(GroundMaterial groundMaterial)
        {
            this.groundMaterial = groundMaterial;
            groundMaterialWithoutModifying = GroundUtils.Copy(groundMaterial, null);
        }

        public void SetWeather(WeatherGroundMaterialData.Weather weather, float intensity)
        {
            var weatherData = weathers.FirstOrDefault(w => w.weather == weather);
            if (weatherData != null) {
                groundMaterial.grip = weatherData.GetGrip(intensity);
                groundMaterial.drag = weatherData.GetDrag();
            }
            else {
                groundMaterial.grip = groundMaterialWithoutModifying.grip;
                groundMaterial.drag = groundMaterialWithoutModifying.drag;
            }
        }

        public bool IsValid() {
            if (weathers != null) {
                var uniqueWeathers = new HashSet<WeatherGroundMaterialData.Weather>();
                // HashSet.Add returns false for a weather already seen, so only repeats pass the
                // filter.
                var duplicateWeathers = weathers.Where(w => !uniqueWeathers.Add(w.weather));
                return !duplicateWeathers.Any();    
            }

            return true;
        }
    }
}
