// The access ramp of a bus: moves between its retracted and extended poses over the serialized time; a blocked ramp fails to retract.
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class RampControl : MonoBehaviour, IRampControl, IVehicleReliant
    {
        public enum State
        {
            Retracted,
            Extending,
            Extended,
            Retracting
        }

        [SerializeField] private Vector3 retractedLocalPosition;
        [SerializeField] private Vector3 retractedLocalEuler;
        [SerializeField] private Vector3 extendedLocalPosition;
        [SerializeField] private Vector3 extendedLocalEuler;
        [SerializeField] private float travelSeconds = 4f;
        [SerializeField] private bool blocked;

        private float progress;
        private bool inputEnabled = true;
        private Vehicle vehicle;

        public event Action OnRetractingFailed;

        public State MainState { get; private set; } = State.Retracted;

        public bool IsMoving => MainState == State.Extending || MainState == State.Retracting;

        public Vector3 LocalPosition => Vector3.Lerp(retractedLocalPosition, extendedLocalPosition, progress);

        public Quaternion LocalRotation =>
            Quaternion.Slerp(Quaternion.Euler(retractedLocalEuler), Quaternion.Euler(extendedLocalEuler), progress);

        public void SetVehicle(Vehicle v)
        {
            vehicle = v;
        }

        public void Extend()
        {
            if (!inputEnabled) return;
            if (MainState != State.Extended) MainState = State.Extending;
        }

        public void Retract()
        {
            if (!inputEnabled) return;
            if (blocked)
            {
                // The ramp stays put and ignores input until the input control is reset.
                inputEnabled = false;
                OnRetractingFailed?.Invoke();
                return;
            }
            if (MainState != State.Retracted) MainState = State.Retracting;
        }

        public void ForceUnblock()
        {
            blocked = false;
        }

        // After a failed retraction the ramp takes input again.
        public void ResetInputControl()
        {
            inputEnabled = true;
        }

        private void Update()
        {
            if (!IsMoving) return;
            float step = travelSeconds > 0f ? Time.deltaTime / travelSeconds : 1f;
            if (MainState == State.Extending)
            {
                progress = Mathf.Min(1f, progress + step);
                if (progress >= 1f) MainState = State.Extended;
            }
            else
            {
                progress = Mathf.Max(0f, progress - step);
                if (progress <= 0f) MainState = State.Retracted;
            }
        }
    }
}
