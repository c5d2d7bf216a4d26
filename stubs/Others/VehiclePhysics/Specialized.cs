// Stand-in for Vehicle Physics Pro (VehiclePhysics.Specialized): machinery controls. Each actuator position moves
// toward its input at its rate every physics step, within its limits; the joints are the moving parts.
using UnityEngine;

namespace VehiclePhysics.Specialized
{
    internal static class Actuator
    {
        public static float Move(float position, float input, float rate, float dt, float min = -1f, float max = 1f)
        {
            float p = position + input * rate * dt;
            return p < min ? min : p > max ? max : p;
        }
    }

    public class WheelLoaderControl : VehicleBehaviour
    {
        public Component boomJoint;
        public Component bucketJoint;
        public Component steeringJoint;
        public float boomInput;
        public float bucketInput;
        public float boomRate = 0.3f;
        public float bucketRate = 0.5f;
        public float boomPosition;
        public float bucketPosition;
        // Articulated steering, -1..1, following the vehicle's steering input.
        public float steeringPosition;

        public override void FixedUpdateVehicle() => Step(Time.fixedDeltaTime);

        internal void Step(float dt)
        {
            boomPosition = Actuator.Move(boomPosition, boomInput, boomRate, dt);
            bucketPosition = Actuator.Move(bucketPosition, bucketInput, bucketRate, dt);
            if (vehicle != null) steeringPosition = vehicle.data.Get(Channel.Input, InputData.Steer) / 10000f;
        }
    }

    public class ExcavatorControl : VehicleBehaviour
    {
        public Component swingJoint;
        public Component boomJoint;
        public Component stickJoint;
        public Component bucketJoint;
        public Component sideshiftJoint;
        public float swingInput;
        public float boomInput;
        public float stickInput;
        public float bucketInput;
        public float sideshiftInput;
        public float swingRate = 0.2f;
        public float boomRate = 0.3f;
        public float stickRate = 0.4f;
        public float bucketRate = 0.5f;
        public float sideshiftRate = 0.3f;
        public float swingPosition;
        public float boomPosition;
        public float stickPosition;
        public float bucketPosition;
        public float sideshiftPosition;

        public override void FixedUpdateVehicle() => Step(Time.fixedDeltaTime);

        internal void Step(float dt)
        {
            swingPosition = Actuator.Move(swingPosition, swingInput, swingRate, dt);
            boomPosition = Actuator.Move(boomPosition, boomInput, boomRate, dt);
            stickPosition = Actuator.Move(stickPosition, stickInput, stickRate, dt);
            bucketPosition = Actuator.Move(bucketPosition, bucketInput, bucketRate, dt);
            sideshiftPosition = Actuator.Move(sideshiftPosition, sideshiftInput, sideshiftRate, dt);
        }
    }

    public class DumperControl : VehicleBehaviour
    {
        public Component dumpBodyJoint;
        public float input;
        public float rate = 0.2f;
        public float position;

        public override void FixedUpdateVehicle() => Step(Time.fixedDeltaTime);

        internal void Step(float dt) => position = Actuator.Move(position, input, rate, dt, 0f, 1f);
    }

    public class StabilizersControl : VehicleBehaviour
    {
        public class Stabilizer
        {
            public Component joint;
        }

        public Stabilizer leftStabilizer = new Stabilizer();
        public Stabilizer rightStabilizer = new Stabilizer();
        public float leftInput;
        public float rightInput;
        public float rate = 0.3f;
        public float leftPosition;
        public float rightPosition;

        public override void FixedUpdateVehicle() => Step(Time.fixedDeltaTime);

        internal void Step(float dt)
        {
            leftPosition = Actuator.Move(leftPosition, leftInput, rate, dt, 0f, 1f);
            rightPosition = Actuator.Move(rightPosition, rightInput, rate, dt, 0f, 1f);
        }
    }

    // A tracked vehicle: each track has its own input (-1 back .. 1 forward).
    public class TrackVehicleController : VPVehicleController
    {
        public float leftTrackInput;
        public float rightTrackInput;
    }
}
