/*
 * Replays a traffic vehicle's wheel rotation from one recorded rotation per frame. Front wheels
 * take the full recorded local rotation. Back wheels keep only its X Euler angle, with Y and Z set
 * to zero. This lets rear wheels spin without turning.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleWheelsPlayer : ReplayBasePlayer<ReplayRotationData>
    {
        private WheelsPivotDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<WheelsPivotDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);
            foreach (var wheel in descriptor.FrontWheels)
            {
                // Front wheels receive the complete rotation, including any turn around other
                // axes.
                wheel.localRotation = data.Rotation;
            }
            foreach (var wheel in descriptor.BackWheels)
            {
                // Only the X component is copied, so a recorded turn of the front wheels never
                // shows on the back wheels.
                wheel.localEulerAngles = new Vector3(data.Rotation.eulerAngles.x, 0f, 0f);
            }
        }
    }
}
