/*
 * Records a GameObject's transform while it moves, but only when it is within 500 units of the
 * main vehicle, at the world origin, or at the scenery's unused-assets position. On the first
 * frame, objects without the DynamicSceneElement tag are written at the unused-assets position
 * instead of their real transform. Dispose appends a final index and a closing entry at the
 * unused-assets position. DefaultConfiguration reserves less memory and uses a different rate for
 * objects carrying traffic vehicle graphics.
 */
using Perception;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayTransformRecorder : ReplayBaseRecorder
    {
        private const int MaxRecordDistance = 500;

        [Inject] private IVehicleService vehicleService;
        [Inject] private IGlobalSceneryService _globalScenery;

        ReplayTransformData data;

        public override RecorderID ID => RecorderID.TRANSFORM;

        protected override void WriteDefaultData()
        {
        }

        protected override void Init()
        {
            data = new ReplayTransformData(transform);
        }

        protected override void Dispose()
        {
            //Write last index
            Writer.Write(lastIndex + Rate);

            //Set null data
            data = new ReplayTransformData(_globalScenery.SceneryData.unusedAssetsPosition, Vector3.zero);
            data.Write(Writer);
        }

        protected override void DoRecord()
        {
            if (FirstFrame && !MultiTagUtils.HasTag(gameObject, Tags.DynamicSceneElement))
            {
                data = new ReplayTransformData(_globalScenery.SceneryData.unusedAssetsPosition,
                    Vector3.zero);
            }
            else
            {
                data = new ReplayTransformData(transform);
            }

            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The object must have moved, and it must also be either near the main vehicle, at the
            // origin, or at the unused position. A moving object 600 units away and elsewhere in
            // the world is not recorded.
            return ReplayUtils.HasMoved(transform) && ((IsCloseToVehicle() || IsAtZero()) || IsAtUnusedPosition());
        }

        private bool IsAtZero()
        {
            // The 0.00001 tolerance treats only positions practically equal to the origin as being
            // at zero.
            return Vector3.Distance(Vector3.zero, transform.position) < 0.00001f;
        }

        private bool IsAtUnusedPosition()
        {
            return Vector3.Distance(transform.position, _globalScenery.SceneryData.unusedAssetsPosition) < 0.00001f;
        }

        private bool IsCloseToVehicle()
        {
            // The distance is measured from the main vehicle's dynamics transform, so a main
            // vehicle must exist whenever HasToRecord runs.
            return Vector3.Distance(vehicleService.MainVehicle.Dynamics.VehicleTransform.Position, transform.position) <
                   MaxRecordDistance;
        }

        public override bool ShouldAddRecorder()
        {
            // Objects whose name contains "TrafficCrash" and objects with a
            // VehicleLightsDescriptor get no transform recorder.
            return !name.Contains("TrafficCrash") && ObjectUtil.IsNull(GetComponent<VehicleLightsDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 6000;

            if (ObjectUtil.IsNotNull(GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>()))
            {
                // Traffic vehicles use rate 7 and a 2000 KB reservation instead of the 6000 KB
                // default.
                Rate = 7;
                MemoryReservationInKiloBytes = 2000;
            }
        }
    }
}
