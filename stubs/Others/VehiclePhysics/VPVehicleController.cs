// Stand-in for Vehicle Physics Pro (VehiclePhysics): the vehicle controllers. They hold the settings the project sets, each
// step fill the data bus (engine state, rpm, torque, gear, speed, assists) from the inputs on the bus and drive the body:
// no tyres, suspension or contacts, the wheels roll without slipping on flat ground.
using System;
using UnityEngine;

namespace VehiclePhysics
{
    public class VPVehicleController : VehicleBase
    {
        [Serializable]
        public class Axle
        {
            public VPWheelCollider leftWheel;
            public VPWheelCollider rightWheel;
        }

        public Engine.Settings engine = new Engine.Settings();
        public Engine.ClutchSettings clutch = new Engine.ClutchSettings();
        public Gearbox.Settings gearbox = new Gearbox.Settings();
        public Differential.Settings differential = new Differential.Settings();
        public Retarder.Settings retarder = new Retarder.Settings();
        public Brakes.Settings brakes = new Brakes.Settings();
        public Steering.Settings steering = new Steering.Settings();
        public AidSettings antiLock = new AidSettings();
        public AidSettings antiSpin = new AidSettings();
        public AidSettings stabilityControl = new AidSettings();
        public AidSettings tractionControl = new AidSettings();
        public SpeedControl.Settings speedControl = new SpeedControl.Settings();
        public Axle[] axles = new Axle[0];
        public float wheelRadius = 0.4f;

        bool engineWorking;
        bool engineStalled;
        int lastKey = -1;
        float driveForce;
        Vector3 heading;

        public VPVehicleController()
        {
            SetInternalObject(typeof(Engine), new Engine { settings = engine });
            SetInternalObject(typeof(Gearbox), new Gearbox { settings = gearbox });
            SetInternalObject(typeof(Differential), new Differential { settings = differential });
            SetInternalObject(typeof(Retarder), new Retarder { settings = retarder });
        }

        public override int GetAxleCount() => axles.Length > 0 ? axles.Length : base.GetAxleCount();

        // With axles set, the wheels are taken axle by axle, left then right.
        protected override VPWheelCollider[] CollectWheels()
        {
            if (axles.Length == 0) return base.CollectWheels();
            var wheels = new System.Collections.Generic.List<VPWheelCollider>();
            foreach (Axle a in axles)
            {
                if (a.leftWheel != null) wheels.Add(a.leftWheel);
                if (a.rightWheel != null) wheels.Add(a.rightWheel);
            }
            return wheels.ToArray();
        }

        protected override void DoUpdateVehicle()
        {
            // Keep the blocks pointing at the current settings objects (callers may replace them).
            ((Engine)GetInternalObject(typeof(Engine))).settings = engine;
            ((Gearbox)GetInternalObject(typeof(Gearbox))).settings = gearbox;
            ((Differential)GetInternalObject(typeof(Differential))).settings = differential;
            ((Retarder)GetInternalObject(typeof(Retarder))).settings = retarder;
            if (cachedRigidbody != null) cachedRigidbody.constraint = Drive;
            SpinWheels(Time.fixedDeltaTime);
            FillDataBus();
        }

        // Reads the inputs on the bus and writes the vehicle values back to it.
        void FillDataBus()
        {
            int[] input = data.Get(Channel.Input);
            int[] vehicleValues = data.Get(Channel.Vehicle);

            float throttle = Mathf01(input[InputData.Throttle] / 10000f);
            float brake = Mathf01(input[InputData.Brake] / 10000f);
            float clutchPedal = Mathf01(input[InputData.Clutch] / 10000f);
            float handbrake = Mathf01(input[InputData.Handbrake] / 10000f);
            // The service brakes' torque at each wheel, and the hand brake's at the wheels behind the first axle, as VPP's
            // wheel state reports it for the step; the first axle steers.
            for (int i = 0; i < wheelState.Length; i++)
            {
                bool front = i < wheelState.Length / Math.Max(1, GetAxleCount());
                wheelState[i].brakeTorque = brake * brakes.maxBrakeTorque + (front ? 0f : handbrake * brakes.handbrakeTorque);
                wheelState[i].steerAngle = front ? input[InputData.Steer] / 10000f * steering.maxSteerAngle : 0f;
            }

            // Gear and automatic mode.
            int gear;
            Gearbox.AutomaticGear mode;
            if (gearbox.type == Gearbox.Type.Automatic)
            {
                int m = input[InputData.AutomaticGear];
                mode = Enum.IsDefined(typeof(Gearbox.AutomaticGear), m) ? (Gearbox.AutomaticGear)m : Gearbox.AutomaticGear.N;
                switch (mode)
                {
                    case Gearbox.AutomaticGear.D:
                    case Gearbox.AutomaticGear.L:
                    case Gearbox.AutomaticGear.Forward:
                        gear = AutomaticForwardGear();
                        break;
                    case Gearbox.AutomaticGear.R:
                        gear = -1;
                        break;
                    default:
                        gear = 0;
                        break;
                }
            }
            else
            {
                mode = Gearbox.AutomaticGear.M;
                // A gear shift (+1 up, -1 down) moves the manual gear from the engaged one and is then cleared.
                if (input[InputData.GearShift] != 0)
                {
                    input[InputData.ManualGear] = vehicleValues[VehicleData.GearboxGear] + input[InputData.GearShift];
                    input[InputData.GearShift] = 0;
                }
                gear = Math.Max(-gearbox.reverseGearRatios.Length, Math.Min(gearbox.forwardGearRatios.Length, input[InputData.ManualGear]));
            }

            // Ignition key: -1 off, 0 on, 1 start. The engine starts on a new start position and stops with the key off.
            int key = input[InputData.Key];
            if (key < 0) { engineWorking = false; engineStalled = false; }
            else if (key >= 1 && lastKey < 1 && !engineWorking) { engineWorking = true; engineStalled = false; }
            lastKey = key;

            // A manual gearbox stalls when a gear is engaged with the clutch released at standstill and no throttle.
            bool clutchEngaged = clutch.type != Engine.ClutchType.DiskFriction || clutchPedal < 0.5f;
            if (engineWorking && gearbox.type == Gearbox.Type.Manual && gear != 0 && clutchEngaged
                && Math.Abs(speed) < 0.5f && throttle < 0.1f)
            {
                engineWorking = false;
                engineStalled = true;
            }

            float rpm = 0f, torque = 0f, ratio = 0f;
            if (engineWorking)
            {
                float freeRpm = engine.idleRpm + (engine.maxRpm - engine.idleRpm) * throttle;
                rpm = freeRpm;
                if (gear != 0 && clutchEngaged)
                {
                    ratio = (gear > 0 ? gearbox.forwardGearRatios[gear - 1] : -gearbox.reverseGearRatios[-gear - 1]) * differential.gearRatio;
                    float wheelRpm = Math.Abs(speed) / Math.Max(0.01f, wheelRadius) * 60f / (2f * (float)Math.PI);
                    rpm = Math.Max(engine.idleRpm, Math.Min(engine.maxRpm, wheelRpm * Math.Abs(ratio)));
                }
                torque = ((Engine)GetInternalObject(typeof(Engine))).FullThrottleTorque(rpm) * throttle;
            }
            // The engine's torque through the engaged gear and the differential pushes the vehicle at the wheels.
            driveForce = torque * ratio / Math.Max(0.01f, wheelRadius);
            float powerKw = torque * rpm * 2f * (float)Math.PI / 60f / 1000f;

            vehicleValues[VehicleData.Speed] = (int)(speed * 1000f);
            vehicleValues[VehicleData.EngineRpm] = (int)(rpm * 1000f);
            vehicleValues[VehicleData.EngineWorking] = engineWorking ? 1 : 0;
            vehicleValues[VehicleData.EngineStalled] = engineStalled ? 1 : 0;
            vehicleValues[VehicleData.EngineLoad] = (int)(throttle * 1000f);
            vehicleValues[VehicleData.EngineTorque] = (int)(torque * 1000f);
            vehicleValues[VehicleData.EnginePower] = (int)(powerKw * 1000f);
            // Fuel rate in g/s * 1000, from a specific consumption of 250 g/kWh.
            vehicleValues[VehicleData.EngineFuelRate] = (int)(powerKw * 250f / 3600f * 1000f);
            vehicleValues[VehicleData.GearboxGear] = gear;
            vehicleValues[VehicleData.GearboxMode] = (int)mode;
            vehicleValues[VehicleData.GearboxShifting] = 0;

            bool moving = Math.Abs(speed) > 1f;
            vehicleValues[VehicleData.AbsEngaged] = antiLock.enabled && moving && brake > 0.8f ? 1 : 0;
            vehicleValues[VehicleData.AsrEngaged] = antiSpin.enabled && throttle > 0.8f && Math.Abs(speed) < 3f && gear != 0 ? 1 : 0;
            vehicleValues[VehicleData.EscEngaged] = 0;
            vehicleValues[VehicleData.TcsEngaged] = tractionControl.enabled && vehicleValues[VehicleData.AsrEngaged] == 1 ? 1 : 0;
        }

        // The wheels on the ground, before the body moves in the physics step: the drive force and the wheels' brake
        // torques change the forward speed the step's forces left along the heading the body had before it turned (the
        // brakes down to a standstill, where they hold the vehicle); the body turns as a bicycle would on the steered first
        // axle, about its last axle, which slides no sideways, and keeps no other sideways or vertical speed, nor any turn
        // but its heading's.
        void Drive(float dt)
        {
            Rigidbody rb = cachedRigidbody;
            if (!isActiveAndEnabled || wheelState.Length == 0) return;
            float mass = Math.Max(1f, rb.mass);
            float braking = 0f;
            foreach (WheelState w in wheelState) braking += w.brakeTorque;
            float v = Vector3.Dot(rb.velocity, heading) + driveForce / mass * dt;
            heading = cachedTransform.forward;
            float stop = braking / Math.Max(0.01f, wheelRadius) / mass * dt;
            speed = Math.Abs(v) <= stop ? 0f : v - Math.Sign(v) * stop;
            float rear = GetWheelLocalPosition(wheelState[wheelState.Length - 1].wheelCol).z;
            float wheelbase = GetWheelLocalPosition(wheelState[0].wheelCol).z - rear;
            rb.angularVelocity = wheelbase > 0f ? cachedTransform.up * (speed * Mathf.Tan(wheelState[0].steerAngle * Mathf.Deg2Rad) / wheelbase) : Vector3.zero;
            rb.velocity = cachedTransform.forward * speed + Vector3.Cross(rb.angularVelocity, cachedTransform.rotation * rb.centerOfMass - rear * cachedTransform.forward);
        }

        // The wheels roll with the vehicle's speed.
        void SpinWheels(float dt)
        {
            foreach (WheelState w in wheelState)
            {
                if (w.wheelCol == null) continue;
                w.angularVelocity = speed / Math.Max(0.01f, w.wheelCol.radius);
                w.wheelCol.angularVelocity = w.angularVelocity;
                w.wheelCol.steerAngle = w.steerAngle;
                w.wheelCol.Spin(dt);
            }
        }

        // With auto shift the gear follows the speed (one gear every 20 km/h); without it the first gear is held.
        int AutomaticForwardGear()
        {
            if (!gearbox.autoShift) return 1;
            int g = 1 + (int)(Math.Abs(speed) * 3.6f / 20f);
            return Math.Min(Math.Max(1, gearbox.forwardGearRatios.Length), g);
        }

        static float Mathf01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
    }

    // A motorcycle: one wheel per axle.
    public class VPTwoWheelController : VPVehicleController
    {
        public float maxSteerAngle = 35f;
        // Whether the controller holds the motorcycle upright by itself.
        public bool forceKeepVertical = true;
        public bool autoEquilibrium = true;
        public float equilibriumFactor = 1f;

        public override int GetWheelIndex(int axle, WheelPos position = WheelPos.Default)
        {
            return axle < wheelState.Length ? axle : -1;
        }

        public override int GetAxleCount() => wheelState.Length;
    }

    // The bulldozer controller: the vehicle controller plus its decelerator and idle control inputs on the bus.
    public class VPBulldozerController : VPVehicleController
    {
    }
}
