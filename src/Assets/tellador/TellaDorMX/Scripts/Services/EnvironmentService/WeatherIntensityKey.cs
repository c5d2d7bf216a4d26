/*
 * Serializable dictionary key that pairs a weather with an intensity, plus a display id and an
 * editor expanded flag. The nested comparer matches keys by weather and intensity only, so neither
 * the id nor the flag affects lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	[Serializable]
	public class WeatherIntensityKey
	{
		public class EqualityComparer : IEqualityComparer<WeatherIntensityKey>
		{
			public bool Equals(WeatherIntensityKey x, WeatherIntensityKey y)
			{
				return ReferenceEquals(x, y) || x.Weather == y.Weather && x.Intensity == y.Intensity;
			}

			public int GetHashCode(WeatherIntensityKey obj)
			{
				// XOR of the two enum values, where collisions are allowed because Equals decides.
				// For example, weather 1 with intensity 3 hashes to 2, and so does weather 3 with
				// intensity 1.
				return (int) obj.Weather ^ (int) obj.Intensity;
			}
		}
			
		[SerializeField]
		string _id;
		[SerializeField]
		EnvironmentParams.TWeather _weather;
		[SerializeField]
		EnvironmentParams.TIntensity _intensity;
		[SerializeField]
		bool _isExpanded;
		
		public WeatherIntensityKey()
		{
			ChangeKey(EnvironmentParams.TWeather.SUNNY, EnvironmentParams.TIntensity.NONE);
		}
		
		public WeatherIntensityKey(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
		{
			ChangeKey(weather, intensity);
		}
		
		/// <summary>
		/// Setting the id and the fields together keeps the id text, such as "SUNNY NONE" from the
		/// default constructor, in step with the stored pair.
		/// </summary>
		public void ChangeKey(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
		{
			_id = $"{weather} {intensity}";
			_weather = weather;
			_intensity = intensity;
		}

		public EnvironmentParams.TWeather Weather => _weather;
		public EnvironmentParams.TIntensity Intensity => _intensity;
		public string Id => _id;

		public bool IsExpanded
		{
			get => _isExpanded;
			set => _isExpanded = value;
		}
	}
	
}
