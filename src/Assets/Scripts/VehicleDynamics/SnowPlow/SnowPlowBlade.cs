// One blade of a snow plow: turned by input within its limits; the snow it meets is the snow above the blade, removed at the vehicle's speed.
using System;
using UnityEngine;

namespace VehicleDynamics
{
    [Serializable]
    public class SnowPlowBlade : IBlade
    {
        [SerializeField] private float width = 1.5f;
        [SerializeField] private float minTurn = -30f;
        [SerializeField] private float maxTurn = 30f;
        [SerializeField] private float turnSpeed = 10f;
        [SerializeField] private float throwingFactor = 0.5f;

        private float turnInput;

        public float Turn { get; private set; }
        public float TurnFromMinimum => Turn - minTurn;
        public float TurnPercentage => maxTurn > minTurn ? TurnFromMinimum / (maxTurn - minTurn) : 0f;
        public float AffectedHeight { get; private set; }
        public float RemovingRate { get; private set; }
        public float SnowRemovedAccumulated { get; private set; }
        public float ThrowingDistance { get; private set; }

        public void SetTurnInput(float input)
        {
            turnInput = Mathf.Clamp(input, -1f, 1f);
        }

        // bladeHeight: height of the blade's edge over the road; speed in m/s.
        public void Step(float dt, float snowHeight, float bladeHeight, float speed, bool canTurn)
        {
            if (canTurn)
                Turn = Mathf.Clamp(Turn + turnInput * turnSpeed * dt, minTurn, maxTurn);
            AffectedHeight = Mathf.Max(0f, snowHeight - bladeHeight);
            float frontWidth = width * Mathf.Cos(Turn * Mathf.Deg2Rad);
            RemovingRate = AffectedHeight * frontWidth * Mathf.Abs(speed);
            SnowRemovedAccumulated += RemovingRate * dt;
            ThrowingDistance = AffectedHeight > 0f
                ? Mathf.Abs(speed) * Mathf.Abs(Mathf.Sin(Turn * Mathf.Deg2Rad)) * throwingFactor
                : 0f;
        }
    }
}
