// Stand-in for Vehicle Physics Pro (VehiclePhysics): the drivetrain blocks (engine, clutch, gearbox, differential, retarder),
// the brakes and the steering as settings holders.
namespace VehiclePhysics
{
    public class Engine
    {
        public enum ClutchType { DiskFriction, TorqueConverter, LockRatio }

        public class Settings
        {
            public float idleRpm = 800f;
            public float idleRpmTorque = 150f;
            public float peakRpm = 4000f;
            public float peakRpmTorque = 300f;
            public float maxRpm = 6000f;
            public float inertia = 0.5f;
            public float frictionTorque = 20f;
            public float maxIdleThrottle = 0.4f;
            public float stallBias = 0.5f;
        }

        public class ClutchSettings
        {
            public ClutchType type = ClutchType.DiskFriction;
        }

        public Settings settings = new Settings();

        // Torque the engine gives at an rpm with full throttle: linear from idle to peak, then falling to 0 at max rpm.
        internal float FullThrottleTorque(float rpm)
        {
            if (rpm <= settings.idleRpm) return settings.idleRpmTorque;
            if (rpm <= settings.peakRpm)
                return settings.idleRpmTorque + (settings.peakRpmTorque - settings.idleRpmTorque) * (rpm - settings.idleRpm) / (settings.peakRpm - settings.idleRpm);
            if (rpm >= settings.maxRpm) return 0f;
            return settings.peakRpmTorque * (settings.maxRpm - rpm) / (settings.maxRpm - settings.peakRpm);
        }
    }

    public class Gearbox
    {
        public enum Type { Manual, Automatic }

        // Positions of an automatic gearbox; Forward and ContraRotating are the track-vehicle modes the callers use.
        public enum AutomaticGear { M, P, R, N, D, L, Forward, ContraRotating }

        public class Settings
        {
            public Type type = Type.Manual;
            public bool autoShift = true;
            public float[] forwardGearRatios = { 4.0f, 2.5f, 1.6f, 1.2f, 1.0f, 0.8f };
            public float[] reverseGearRatios = { 4.0f };
        }

        public Settings settings = new Settings();
    }

    public class Differential
    {
        public enum Type { Open, Locked, Viscous, ClutchPack, TorqueBias }

        public class Settings
        {
            public Type type = Type.Open;
            public float gearRatio = 3.5f;
        }

        public Settings settings = new Settings();
    }

    public class Retarder
    {
        public class Settings
        {
            public int levels = 5;
        }

        public Settings settings = new Settings();
    }

    public class Brakes
    {
        public class Settings
        {
            public float maxBrakeTorque = 3000f;
            public float handbrakeTorque = 2000f;
        }
    }

    public class Steering
    {
        public class Settings
        {
            public float maxSteerAngle = 35f;
        }
    }

    // An assist (ABS, ASR, ESC, TCS): only whether it is on.
    public class AidSettings
    {
        public bool enabled = true;
    }

    public class SpeedControl
    {
        public class Settings
        {
            public bool speedLimiter;
            public bool cruiseControl;
            public float speedLimit = 30f;
            public float cruiseSpeed = 20f;
            public float minSpeedForCC = 5f;
        }
    }

    public class TireFriction
    {
        public enum Model { Linear, Flat, Smooth, Parametric, Pacejka }

        public class Settings
        {
            public UnityEngine.Vector2 adherent;
        }

        public Model model = Model.Parametric;
        public Settings settings = new Settings();
    }
}
