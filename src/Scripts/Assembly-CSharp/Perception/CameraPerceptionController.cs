/*
 * Exposes a single serialized ceiling sensor as a camera perception component. Init must run
 * first: it initializes the sensor at the object's center and registers it in the list that Update
 * ticks every frame. The ceiling event, IsRoofed and the enabled flag all forward straight to that
 * sensor, so handlers are stored on the sensor's own delegate.
 */
using Perception.Sensor;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using static Perception.Sensor.CeilingSensor;

namespace Perception
{
    public class CameraPerceptionController : BasePerceptionController, ICameraPerceptionController
    {
        [SerializeField]
		CeilingSensor ceilingSensor;

		List<SensorBase> sensors = new List<SensorBase>();

		public void Init(){
            // Sensors
            ceilingSensor.Init(this.gameObject, new Vector3(0, 0, 0)); // Ray is calculated from the center of the object
			// Without this add, Update never ticks the sensor; calling Init twice would add it
			// twice and tick it twice per frame.
			sensors.Add(ceilingSensor);
        }

        private void Update()
        {
            foreach (var sensor in sensors)
                sensor.Update();
        }

        //
        // ICameraPerceptionController
        //

        public event Action<bool> OnCeilingChanged
        {
            add
            {
                ceilingSensor.onCeilingChanged += value;
            }
            remove
            {
                ceilingSensor.onCeilingChanged -= value;
            }
        }

        public bool IsRoofed
        {
            get { return ceilingSensor.IsIn; }
        }

        public bool IsCeilingSensorEnabled
        {
            get
            {
                return ceilingSensor.enabled;
            }
            set
            {
                ceilingSensor.enabled = value;
            }
        }
    }
}
