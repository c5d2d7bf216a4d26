/*
 * Keeps track of the weather preset whose lightning flag depends on the ceiling state.
 * CheckCeiling sets the flag on a new lightning preset from that state and sets true on the preset
 * it leaves. OnCeilingChanged updates the current preset.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	public class EnviroSkyCeilingManager
	{
		EnviroWeatherPreset _lastPreset;
		private const bool RestoreLighting = true;
		private bool _isLightningStorm = true;

		public void CheckCeiling(EnviroWeatherPreset preset)
		{
			if (_lastPreset)
				_lastPreset.isLightningStorm = RestoreLighting || _isLightningStorm;
			
			if (preset.isLightningStorm)
			{
				_lastPreset = preset;
				_lastPreset.isLightningStorm = _isLightningStorm;
			}
			else _lastPreset = null;
		}

		public void OnCeilingChanged(bool b)
		{
			_isLightningStorm = !b;
			if (_lastPreset)
				_lastPreset.isLightningStorm = _isLightningStorm;
		}
	}
}
