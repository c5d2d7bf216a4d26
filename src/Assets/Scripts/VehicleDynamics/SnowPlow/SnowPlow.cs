// The snow plow of a snow removal vehicle: hydraulics lift the blades (or let them float on the road), the blades meet the snow
// under them at the vehicle's speed, and the snow pushed back on the vehicle as a force.
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class SnowPlow : MonoBehaviour, ISnowPlow, IVehiclePhysicsReliant
    {
        [SerializeField] private SnowPlowType type = SnowPlowType.Plow;
        [SerializeField] private SnowPlowBlade leftBlade = new SnowPlowBlade();
        [SerializeField] private SnowPlowBlade rightBlade = new SnowPlowBlade();
        [SerializeField] private SaltSpreader saltSpreader = new SaltSpreader();
        [SerializeField] private float maxLift = 0.5f;
        [SerializeField] private float liftSpeed = 0.2f;
        [SerializeField] private float snowDensity = 300f;

        private VehicleBase vehicleBase;
        private bool bladeControlEnabled = true;
        private bool hydraulicFailure;
        private float liftInput;
        private float snowHeight;

        public event Action OnChangeBladeMode;

        public SnowPlowType Type => type;
        public IBlade LeftBlade => leftBlade;
        public IBlade RightBlade => rightBlade;
        public ISaltSpreader SaltSpreader => saltSpreader;
        public Vector3 Position => transform.position;
        public float Lift { get; private set; }
        public float LiftPercentage => maxLift > 0f ? Lift / maxLift : 0f;
        public bool IsInFloatingMode { get; private set; }
        public float Force { get; private set; }

        public void SetVehiclePhysics(VehicleBase v)
        {
            vehicleBase = v;
        }

        public void EnableBladeControl(bool enabled)
        {
            bladeControlEnabled = enabled;
        }

        public void SetLiftInput(float input)
        {
            liftInput = Mathf.Clamp(input, -1f, 1f);
        }

        public void SetTurnInput(float leftInput, float rightInput)
        {
            leftBlade.SetTurnInput(leftInput);
            rightBlade.SetTurnInput(rightInput);
        }

        public void SetFloatingMode(bool isOn)
        {
            if (IsInFloatingMode == isOn) return;
            IsInFloatingMode = isOn;
            OnChangeBladeMode?.Invoke();
        }

        public void SetSnowHeight(float height)
        {
            snowHeight = Mathf.Max(0f, height);
        }

        public void SetHydraulicFailure(bool failed)
        {
            hydraulicFailure = failed;
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            bool controllable = bladeControlEnabled && !hydraulicFailure;

            // A floating blade rests on the road; without hydraulics it sinks down; otherwise it follows the lift input.
            if (IsInFloatingMode || hydraulicFailure)
                Lift = Mathf.Max(0f, Lift - liftSpeed * dt);
            else if (controllable)
                Lift = Mathf.Clamp(Lift + liftInput * liftSpeed * dt, 0f, maxLift);

            Rigidbody rb = vehicleBase != null ? vehicleBase.cachedRigidbody : null;
            float speed = rb != null ? Vector3.Dot(rb.velocity, vehicleBase.transform.forward) : 0f;

            leftBlade.Step(dt, snowHeight, Lift, speed, controllable);
            rightBlade.Step(dt, snowHeight, Lift, speed, controllable);

            // The snow pushed per second, times its speed, is the force the snow puts back on the vehicle.
            float removingRate = leftBlade.RemovingRate + rightBlade.RemovingRate;
            Force = removingRate * snowDensity * Mathf.Abs(speed);
            if (rb != null && Force > 0f)
                rb.AddForce(-Mathf.Sign(speed) * Force * vehicleBase.transform.forward);
        }
    }
}
