/*
 * Records a wheel loader's moving parts as a list of thirteen transforms taken from its
 * descriptor. The header holds the part count. After that, a full snapshot of every part is
 * written whenever ReplayUtils reports that any part has moved.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayWheelLoaderRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// The order set in Init defines the slot order of every snapshot, so changing it changes
        /// the record layout.
        /// </summary>
        private List<Transform> _wheelLoaderComponents = new List<Transform>();
        private ReplayMultipleTransformData _data;
        private ReplayMultipleTransformData _lastCompared;

        public override RecorderID ID => RecorderID.WHEELLOADER_TRANSFORMS;

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<WheelLoaderDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            // Raises the memory reservation along with the rate after the base defaults.
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData()
        {
            // The count is written as a short; with the thirteen parts Init adds, it is 13.
            Writer.Write((short)_wheelLoaderComponents.Count);
        }

        protected override void Init()
        {
            var descriptor = GetComponent<WheelLoaderDescriptor>();

            // Boom, bucket and steering axes come first, then the bellcrank, boom cylinder and
            // bucket cylinder parts; the bucket cylinder adds its piston before its link, the
            // reverse of the boom cylinder.
            _wheelLoaderComponents.Add(descriptor.boomAxis);
            _wheelLoaderComponents.Add(descriptor.bucketAxis);
            _wheelLoaderComponents.Add(descriptor.steeringAxis);

            _wheelLoaderComponents.Add(descriptor.bellcrank.axis);
            _wheelLoaderComponents.Add(descriptor.bellcrank.front);
            _wheelLoaderComponents.Add(descriptor.bellcrank.bucketAxis);
            _wheelLoaderComponents.Add(descriptor.bellcrank.bucketLink);

            _wheelLoaderComponents.Add(descriptor.boomCylinder.axis);
            _wheelLoaderComponents.Add(descriptor.boomCylinder.link);
            _wheelLoaderComponents.Add(descriptor.boomCylinder.piston);

            _wheelLoaderComponents.Add(descriptor.bucketCylinder.axis);
            _wheelLoaderComponents.Add(descriptor.bucketCylinder.piston);
            _wheelLoaderComponents.Add(descriptor.bucketCylinder.link);

            _data = new ReplayMultipleTransformData(_wheelLoaderComponents);
            _lastCompared = new ReplayMultipleTransformData(_wheelLoaderComponents);
        }

        protected override void DoRecord()
        {
            // Takes a fresh snapshot at write time rather than reusing the one made in Init.
            _data = new ReplayMultipleTransformData(_wheelLoaderComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Movement detection is left to ReplayUtils over the same list.
            return ReplayUtils.AnyHasMoved(_wheelLoaderComponents);
        }

        protected override void Dispose()
        {
            // The null check lets Dispose run more than once; the list is cleared and dropped
            // before base.Dispose runs.
            if(_wheelLoaderComponents != null)
            {
                _wheelLoaderComponents.Clear();
                _wheelLoaderComponents = null;
            }
            base.Dispose();
        }
    }
}
