// Blind spot sensor: something seen beside and behind the vehicle, on its left or its right.
using System;
using System.Collections.Generic;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class BlindSpotSensor : SightSensor
    {
        [SerializeField] private float maxSideDistance = 4f;
        [SerializeField] private float maxBackDistance = 8f;
        [SerializeField] private float minSideDistance = 0.5f;

        public bool detectedEntity;
        public bool detectedOnTheLeft;
        public bool detectedOnTheRight;

        public void Init(IEnumerable<SightStimulus> sightStimuli)
        {
            this.sightStimuli = sightStimuli;
        }

        protected override void Sense()
        {
            detectedOnTheLeft = false;
            detectedOnTheRight = false;
            foreach (var stimulus in VisibleInRange)
            {
                Vector3 local = stimulus.LocalPosition;
                bool besideOrBehind = local.z <= 0f && local.z >= -maxBackDistance;
                float side = Mathf.Abs(local.x);
                if (!besideOrBehind || side < minSideDistance || side > maxSideDistance) continue;
                if (local.x < 0f) detectedOnTheLeft = true;
                else detectedOnTheRight = true;
            }
            detectedEntity = detectedOnTheLeft || detectedOnTheRight;
        }
    }
}
