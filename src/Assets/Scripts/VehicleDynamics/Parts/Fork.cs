// The forklift's fork: inputs in [-1, 1] move the carriage up/down, sideways and forward and tilt the mast, within the serialized limits.
using UnityEngine;

namespace VehicleDynamics
{
    public class Fork : MonoBehaviour, IFork
    {
        [SerializeField] private Transform fork;
        [SerializeField] private Transform visual;
        [SerializeField] private float maxHeight = 3f;
        [SerializeField] private float liftSpeed = 0.3f;
        [SerializeField] private float minTilt = -5f;
        [SerializeField] private float maxTilt = 10f;
        [SerializeField] private float tiltSpeed = 4f;
        [SerializeField] private float maxSideShift = 0.1f;
        [SerializeField] private float maxForwardShift = 0.5f;
        [SerializeField] private float shiftSpeed = 0.2f;
        [SerializeField] private float inputDeadZone = 0.05f;

        private float liftInput, tiltInput, sideInput, forwardInput;
        private float height, tilt, sideShift, forwardShift;
        private Vector3 restLocalPosition;
        private Quaternion restLocalRotation;
        private bool initialized;

        // Height as a fraction of the mast, 0 down to 1 up.
        public float Lift => maxHeight > 0f ? height / maxHeight : 0f;
        public float Tilt => tilt;
        public bool IsLifting => Mathf.Abs(liftInput) > inputDeadZone;
        public bool IsTitling => Mathf.Abs(tiltInput) > inputDeadZone;
        public bool IsSideShifting => Mathf.Abs(sideInput) > inputDeadZone;
        public bool IsForwardShifting => Mathf.Abs(forwardInput) > inputDeadZone;

        public Transform GetFork() => fork != null ? fork : transform;

        public Transform GetVisual() => visual != null ? visual : GetFork();

        public bool IsMoving() => IsLifting || IsTitling || IsSideShifting || IsForwardShifting;

        public Movement GetMovement()
        {
            if (IsLifting) return liftInput > 0f ? Movement.UP : Movement.DOWN;
            if (IsTitling) return tiltInput > 0f ? Movement.PITCH_UP : Movement.PITCH_DOWN;
            return sideInput < 0f ? Movement.L : Movement.R;
        }

        public void SetLiftInput(float input) { liftInput = Mathf.Clamp(input, -1f, 1f); }
        public void SetTiltInput(float input) { tiltInput = Mathf.Clamp(input, -1f, 1f); }
        public void SetSideShifter(float input) { sideInput = Mathf.Clamp(input, -1f, 1f); }
        public void SetForwardShifter(float input) { forwardInput = Mathf.Clamp(input, -1f, 1f); }

        private void Update()
        {
            var carriage = GetFork();
            if (!initialized)
            {
                restLocalPosition = carriage.localPosition;
                restLocalRotation = carriage.localRotation;
                initialized = true;
            }
            float dt = Time.deltaTime;
            height = Mathf.Clamp(height + liftInput * liftSpeed * dt, 0f, maxHeight);
            tilt = Mathf.Clamp(tilt + tiltInput * tiltSpeed * dt, minTilt, maxTilt);
            sideShift = Mathf.Clamp(sideShift + sideInput * shiftSpeed * dt, -maxSideShift, maxSideShift);
            forwardShift = Mathf.Clamp(forwardShift + forwardInput * shiftSpeed * dt, 0f, maxForwardShift);
            carriage.localPosition = restLocalPosition + new Vector3(sideShift, height, forwardShift);
            carriage.localRotation = restLocalRotation * Quaternion.AngleAxis(tilt, Vector3.right);
        }
    }
}
