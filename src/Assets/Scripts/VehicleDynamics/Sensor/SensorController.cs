// The vehicle's sensors: measure the VPP vehicle's rigidbody and data bus every physics step and give them raw and normalized.
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Sensor
{
    public class SensorController : MonoBehaviour, ISensorController, IVehicleReliant
    {
        [SerializeField] private float maxAcceleration = 9.81f;
        [SerializeField] private float maxRotationDegrees = 30f;
        [SerializeField] private float maxSelfAlignmentTorque = 1f;
        [SerializeField] private float stableSuspensionThreshold = 0.5f;
        [SerializeField] private float ambientTemperature = 20f;
        [SerializeField] private float engineWorkingTemperature = 90f;
        [SerializeField] private float oilWorkingTemperature = 100f;
        [SerializeField] private float warmUpSeconds = 600f;
        [SerializeField] private float maxBrakePressure = 8f;
        [SerializeField] private float engineEventSeconds = 1f;
        [SerializeField] private float initialOdometerKilometers;

        private Vehicle vehicle;
        private VehicleBase vehicleBase;
        private IEngine engine;
        private Vector3 lastVelocity;
        private bool hasLastVelocity;
        private bool wasWorking;
        private bool wasStalled;
        private float startingTimer, stallingTimer, stoppingTimer;

        public Vector3 AccelerationRaw { get; private set; }
        public Vector3 AccelerationNormalized => Clamp(AccelerationRaw / maxAcceleration);
        public Vector3 RotationRaw { get; private set; }
        public Vector3 RotationNormalized => Clamp(RotationRaw / maxRotationDegrees);
        public float SlopePercentage => Mathf.Tan(-RotationRaw.x * Mathf.Deg2Rad);
        public Vector3 LocalVelocityRawInMeterPerSeconds { get; private set; }
        public float SpeedInKmPerHour => LocalVelocityRawInMeterPerSeconds.magnitude * Utils.MeterPerSecond2KilometerPerHour;
        public float SpeedNormalized
        {
            get
            {
                float max = vehicle != null ? vehicle.MaxSpeedInKilometersPerHour() : 0f;
                return max > 0f ? Mathf.Clamp01(SpeedInKmPerHour / max) : 0f;
            }
        }
        public float MeanSpeedInKmPerHour => TimeInSeconds > 0f ? DistanceTraveledInKilometers / (TimeInSeconds / 3600f) : 0f;
        public float RpmNormalized => engine != null && engine.MaxRpm > 0f ? Mathf.Clamp01(engine.Rpm() / engine.MaxRpm) : 0f;

        public float EngineVibrationRaw => engine != null && engine.IsWorking() ? engine.Rpm() : 0f;
        public float EngineVibrationNormalized => engine != null && engine.MaxRpm > 0f ? Mathf.Clamp01(EngineVibrationRaw / engine.MaxRpm) : 0f;
        public float EngineStartingVibrationNormalized => Pulse(startingTimer);
        public float EngineStallingVibrationNormalized => Pulse(stallingTimer);
        public float EngineStoppingVibrationNormalized => Pulse(stoppingTimer);
        public float GroundVibrationNormalized { get; private set; }
        public float AbsVibrationNormalized => Bus(Channel.Vehicle, VehicleData.AbsEngaged) != 0 ? 1f : 0f;
        public float SelfAligmentTorqueRaw { get; private set; }
        public float SelfAlignmentTorqueNormalized => Mathf.Clamp(SelfAligmentTorqueRaw / maxSelfAlignmentTorque, -1f, 1f);
        public float SuspensionStability => 1f - Mathf.Clamp01(Mathf.Abs(RotationRaw.z) / maxRotationDegrees);
        public bool IsSuspensionStable => SuspensionStability >= stableSuspensionThreshold;

        public float EngineTemperature { get; private set; }
        public float OilTemperature { get; private set; }
        public float BrakePressure => Mathf.Clamp01(Bus(Channel.Input, InputData.Brake) / 10000f) * maxBrakePressure;

        public float DistanceTraveledInKilometers { get; private set; }
        public float DistanceRecorder => initialOdometerKilometers + DistanceTraveledInKilometers;
        public float TimeInSeconds { get; private set; }
        public float TimeInMinutes => TimeInSeconds / 60f;
        public string TimeInHhMm
        {
            get
            {
                int minutes = (int)(TimeInSeconds / 60f);
                return string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60);
            }
        }

        public void SetVehicle(Vehicle v)
        {
            vehicle = v;
            vehicleBase = v.VehicleBase;
            engine = v.GetInteriorComponent<IEngine>();
            EngineTemperature = ambientTemperature;
            OilTemperature = ambientTemperature;
            hasLastVelocity = false;
        }

        private void FixedUpdate()
        {
            if (vehicleBase == null) return;
            if (engine == null) engine = vehicle.GetInteriorComponent<IEngine>();

            float dt = Time.fixedDeltaTime;
            Transform t = vehicleBase.transform;
            Rigidbody rb = vehicleBase.cachedRigidbody;
            Vector3 velocity = rb != null ? rb.velocity : Vector3.zero;

            LocalVelocityRawInMeterPerSeconds = t.InverseTransformDirection(velocity);
            if (hasLastVelocity && dt > 0f)
            {
                Vector3 worldAcceleration = (velocity - lastVelocity) / dt;
                Vector3 newAcceleration = t.InverseTransformDirection(worldAcceleration);
                GroundVibrationNormalized = Mathf.Clamp01(Mathf.Abs(newAcceleration.y - AccelerationRaw.y) / maxAcceleration);
                AccelerationRaw = newAcceleration;
            }
            lastVelocity = velocity;
            hasLastVelocity = true;

            Vector3 euler = t.localEulerAngles;
            RotationRaw = new Vector3(Signed(euler.x), Signed(euler.y), Signed(euler.z));

            // The tyres pull the steering back to centre harder with speed.
            float steer = Bus(Channel.Input, InputData.Steer) / 10000f;
            SelfAligmentTorqueRaw = -steer * Mathf.Clamp01(SpeedInKmPerHour / 100f) * maxSelfAlignmentTorque;

            DistanceTraveledInKilometers += velocity.magnitude * dt / 1000f;
            TimeInSeconds += dt;

            UpdateEngineEvents(dt);
            UpdateTemperatures(dt);
        }

        private void UpdateEngineEvents(float dt)
        {
            bool working = engine != null && engine.IsWorking();
            bool stalled = engine != null && engine.IsStalled();
            startingTimer = Mathf.Max(0f, startingTimer - dt);
            stallingTimer = Mathf.Max(0f, stallingTimer - dt);
            stoppingTimer = Mathf.Max(0f, stoppingTimer - dt);
            if (working && !wasWorking) startingTimer = engineEventSeconds;
            if (stalled && !wasStalled) stallingTimer = engineEventSeconds;
            else if (!working && wasWorking && !stalled) stoppingTimer = engineEventSeconds;
            wasWorking = working;
            wasStalled = stalled;
        }

        // A running engine warms towards its working temperature; a stopped one cools to the ambient.
        private void UpdateTemperatures(float dt)
        {
            bool working = engine != null && engine.IsWorking();
            float k = warmUpSeconds > 0f ? Mathf.Clamp01(dt / warmUpSeconds * 3f) : 1f;
            EngineTemperature = Mathf.Lerp(EngineTemperature, working ? engineWorkingTemperature : ambientTemperature, k);
            OilTemperature = Mathf.Lerp(OilTemperature, working ? oilWorkingTemperature : ambientTemperature, k);
        }

        private float Pulse(float timer) => engineEventSeconds > 0f ? Mathf.Clamp01(timer / engineEventSeconds) : 0f;

        private int Bus(int channel, int id) => vehicleBase != null ? vehicleBase.data.Get(channel, id) : 0;

        private static float Signed(float degrees) => degrees > 180f ? degrees - 360f : degrees;

        private static Vector3 Clamp(Vector3 v) =>
            new Vector3(Mathf.Clamp(v.x, -1f, 1f), Mathf.Clamp(v.y, -1f, 1f), Mathf.Clamp(v.z, -1f, 1f));
    }
}
