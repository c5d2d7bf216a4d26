/*
 * Scenery asset giving a shadow preset per daytime plus an extra distance used in tunnels. The
 * constructor adds a default ShadowValue for each TDaytime index not already present, and
 * ShadowManager reads these entries by daytime.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
	[Serializable]
	[CreateAssetMenu(fileName = "ShadowSetting.asset", menuName = "Shadow Setting", order = 2000)]
	public class ShadowSetting : ScenerySetting
	{
		[Serializable]
		public class SerializeDictionaryShadow : SerializeDictionary<ShadowKey, ShadowValue>
		{
			/// <summary>
			/// The value comparer lets a freshly built ShadowKey, such as the one ShadowManager
			/// creates on each call, find the stored entry.
			/// </summary>
			public SerializeDictionaryShadow() : base(new ShadowKey.EqualityComparer())
			{
			}
		}
		
		[SerializeField]
		SerializeDictionaryShadow _setting = new SerializeDictionaryShadow();

		/// <summary>
		/// ShadowManager adds this value to the preset distance while a tunnel is active; at zero
		/// the shadow distance is unchanged.
		/// </summary>
		[SerializeField] float _tunnelDistanceMultiplier = 0;
		public ShadowSetting()
		{
			for (var i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TDaytime)).Length; i++)
			{
				var daytime = (EnvironmentParams.TDaytime) i;
				var key = new ShadowKey(daytime);

				if (!Setting.ContainsKey(key))
					Setting.Add(key, new ShadowValue());
			}
		}

		public SerializeDictionary<ShadowKey, ShadowValue> Setting => _setting;

		public float TunnelDistanceMultiplier
		{
			get { return _tunnelDistanceMultiplier; }
			set { _tunnelDistanceMultiplier = value; }
		}
	}
}
