/*
 * Scenery asset that maps each weather and intensity pair to a sky modifier, with keys compared by
 * value. The constructor adds an empty modifier for every intensity that
 * EnvironmentConditions.IntensityDefault lists for each weather, skipping pairs already present.
 */
using Assets.tellador.CommonTools.Utils;
using UnityEngine;
using System;
using System.Collections.Generic;
using TellaDor.Services.SceneryService;

namespace TellaDor.Services.EnvironmentService
{
	[Serializable]
	[CreateAssetMenu(fileName = "EnviroSkySetting.asset", menuName = "Enviro Sky Setting", order = 2000)]
	public class EnviroSkySetting : ScenerySetting
	{
		#region INTERNAL CLASSES

		[Serializable]
		public class SerializeDictionaryEnviroSky : SerializeDictionary<WeatherIntensityKey, EnviroSkyModifier>
		{
			/// <summary>
			/// With the value comparer, two separately built keys with the same weather and
			/// intensity find the same entry.
			/// </summary>
			public SerializeDictionaryEnviroSky() : base(new WeatherIntensityKey.EqualityComparer())
			{
			}
		}

		#endregion

		[SerializeField]
		SerializeDictionaryEnviroSky _setting = new SerializeDictionaryEnviroSky();

		public EnviroSkySetting()
		{
			// Casting the loop index gives valid weathers only while TWeather's values run from
			// zero without gaps.
			for (var i = 0; i < System.Enum.GetNames(typeof(EnvironmentParams.TWeather)).Length; i++)
			{
				var weather = (EnvironmentParams.TWeather) i;
				var intensities = EnvironmentConditions.IntensityDefault[weather];
				for (int j = 0; j < intensities.Count; j++)
				{
					var intensity = intensities[j];
					var key = new WeatherIntensityKey(weather, intensity);
					if (!Setting.ContainsKey(key))
						Setting.Add(key, new EnviroSkyModifier());
				}
			}
		}

		public SerializeDictionary<WeatherIntensityKey, EnviroSkyModifier> Setting => _setting;
	} 
}
