/*
 * Records the excavator arm as snapshots of seventeen transforms taken from ExcavatorDescriptor.
 * Init builds the list, and WriteDefaultData writes its count once as a short. HasToRecord asks
 * ReplayUtils whether any transform has moved, and DoRecord then writes a new snapshot of every
 * transform, which the excavator player applies slot by slot.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayExcavatorRecorder : ReplayBaseRecorder {
        private List<Transform> _excavatorComponents = new List<Transform>();
        private ReplayMultipleTransformData _data;

        public override RecorderID ID {
            get {
                return RecorderID.EXCAVATOR_TRANSFORMS;
            }
        }

        public override bool ShouldAddRecorder() {
            return ObjectUtil.IsNotNull(GetComponent<ExcavatorDescriptor>());
        }


        /// <summary>
        /// Keeps the base defaults, then sets Rate to 6 and MemoryReservationInKiloBytes to 500.
        /// </summary>
        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }


        protected override void WriteDefaultData() {
            Writer.Write((short)_excavatorComponents.Count);
        }

        protected override void Init() {
            ExcavatorDescriptor descriptor = GetComponent<ExcavatorDescriptor>();

            // Slots 0 to 16 must match the order in the excavator player, because stored data
            // carries no names, only positions in this list.
            _excavatorComponents.Add(descriptor.boomAxis); //0
            _excavatorComponents.Add(descriptor.bucketAxis);//1
            _excavatorComponents.Add(descriptor.stickAxis);//2
            _excavatorComponents.Add(descriptor.swingAxis);//3

            _excavatorComponents.Add(descriptor.boomCylinder.axis);//4
            _excavatorComponents.Add(descriptor.boomCylinder.piston);//5
            _excavatorComponents.Add(descriptor.boomCylinder.link);//6

            _excavatorComponents.Add(descriptor.stickCylinder.axis);//7
            _excavatorComponents.Add(descriptor.stickCylinder.piston);//8
            _excavatorComponents.Add(descriptor.stickCylinder.link);//9

            _excavatorComponents.Add(descriptor.bucketCylinder.axis);//10
            _excavatorComponents.Add(descriptor.bucketCylinder.piston);//11
            _excavatorComponents.Add(descriptor.bucketCylinder.link);//12

            _excavatorComponents.Add(descriptor.bellcrank.axis);//13
            _excavatorComponents.Add(descriptor.bellcrank.front);//14
            _excavatorComponents.Add(descriptor.bellcrank.bucketAxis);//15
            _excavatorComponents.Add(descriptor.bellcrank.bucketLink);//16

            _data = new ReplayMultipleTransformData(_excavatorComponents);
        }

        protected override void DoRecord() {
            // Replaces the snapshot made in Init with one built from the current transforms.
            _data = new ReplayMultipleTransformData(_excavatorComponents);

            _data.Write(Writer);
        }

        protected override bool HasToRecord() {
            // When nothing has moved, no record is written, so a still excavator adds nothing to
            // the recording.
            return ReplayUtils.AnyHasMoved(_excavatorComponents);   
        }

        protected override void Dispose() {
            _excavatorComponents?.Clear();
            _excavatorComponents = null;
            base.Dispose();
        }
    }
}
