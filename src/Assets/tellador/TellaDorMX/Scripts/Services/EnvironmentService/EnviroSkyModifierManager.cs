/*
 * Applies a sky modifier through the EnviroSky singleton: it switches the weather by preset name
 * and copies the light-shaft intensity.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	internal class EnviroSkyModifierManager
	{
		public void Apply(EnviroSkyModifier preset)
		{
			EnviroSky.instance.ChangeWeather(preset.WeatherPreset.Name);
			EnviroSky.instance.lightshaftsSettings.intensity = preset.LightShaftSettings.intensity;
		}
	}
}
