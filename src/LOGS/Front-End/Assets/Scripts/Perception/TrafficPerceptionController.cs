/*
 * Gives a traffic object a single ceiling sensor, reports whether it is roofed, and forwards
 * subscriptions to the sensor's change event. Until Init adds the sensor to the list, OnEnable,
 * OnDisable and Update loop over an empty list and do nothing.
 */
using System;
using System.Collections.Generic;
using Perception.Sensor;
using TellaDor.Services;
using Tutorial.Steps;
using UnityEngine;
using Zenject;

namespace Perception
{
	public class TrafficPerceptionController : MonoBehaviour, ITrafficPerceptionController
	{
		[SerializeField] private CeilingSensor ceilingSensor;
		
		public event Action<bool> OnCeilingChanged
		{
			add => ceilingSensor.onCeilingChanged += value;
			remove => ceilingSensor.onCeilingChanged -= value;
		}

		public bool IsRoofed => ceilingSensor.IsIn;

		public bool IsCeilingSensorEnabled
		{
			get => ceilingSensor.enabled;
			set
			{
				ceilingSensor.enabled = value;
			}
		}

		private List<SensorBase> sensors = new List<SensorBase>();
		
		public void Init()
		{
			ceilingSensor.Init(gameObject, new Vector3(0, 3, 0));
			// Each call to Init adds the sensor again, so it would then be updated once per call
			// every frame.
			sensors.Add(ceilingSensor);
		}

		public void OnEnable()
		{
			foreach (var sensor in sensors)
			{
				sensor.OnEnable();
			}
		}

		void OnDisable()
		{
			foreach (var sensor in sensors)
			{
				sensor.OnDisable();
			}
		}
		private void Update()
		{
			foreach (var sensor in sensors)
				sensor.Update();
		}

	}
}
