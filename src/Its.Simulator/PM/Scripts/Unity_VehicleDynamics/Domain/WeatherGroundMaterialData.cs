/*
 * Holds the grip range and drag for one weather condition; grip is sampled between its two bounds
 * by an intensity value.
 */
using UnityEngine;

namespace VehicleDynamics
{
    [System.Serializable]
    public class WeatherGroundMaterialData
    {
        public enum Weather
        {
            Dry,
            Wet,
            Snowy,
            Icy,
            Snow15,
            Snow30,
            Snow40,
            Chains,
            Aquaplaning
        }

        public Weather weather;

        [Vector2Range(0, 1, true)]
        public Vector2 grip = new Vector2(1f, 1f);

        [Range(0, 10)]
        public float drag = 0f;

        public float GetGrip() { return GetGrip(0.5f); }
        public float GetGrip(float intensity)
        {
            // Mathf.Lerp clamps intensity to 0..1. For example, grip (0.4, 0.8) at the default 0.5
            // gives 0.6.
            return Mathf.Lerp(this.grip.x, this.grip.y, intensity);
        }

        public float GetDrag() { return this.drag; }

    }
}
