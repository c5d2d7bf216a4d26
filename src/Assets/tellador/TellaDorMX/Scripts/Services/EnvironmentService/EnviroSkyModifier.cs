/*
 * Serializable weather entry that pairs an EnviroSky weather preset with light-shaft settings;
 * EnviroSkyManager looks one up by weather and intensity.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	#region CORE

	[Serializable]
	public class EnviroSkyModifier
	{
		[SerializeField]
		EnviroWeatherPreset _weatherPreset;
		[SerializeField]
		EnviroLightShaftsSettings _lightShaftSettings;
		
		/// <summary>
		/// A new instance starts with default light-shaft settings instead of null.
		/// </summary>
		public EnviroSkyModifier()
		{
			LightShaftSettings = new EnviroLightShaftsSettings();
		}

		public EnviroWeatherPreset WeatherPreset
		{
			get => _weatherPreset;
			set => _weatherPreset = value;
		}
		
		public EnviroLightShaftsSettings LightShaftSettings
		{
			get => _lightShaftSettings;
			set => _lightShaftSettings = value;
		}
	}
	#endregion
}
