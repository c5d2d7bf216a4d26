/*
 * Records the dumper's moving parts as transform snapshots. Init gathers the transforms from
 * DumperDescriptor in the order the dumper player expects, and WriteDefaultData stores their count
 * as a short. Whenever any of them has moved, DoRecord writes a fresh snapshot of all of them.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayDumperRecorder : ReplayBaseRecorder {
        private List<Transform> _dumperComponents = new List<Transform>();
        private ReplayMultipleTransformData _data;

        public override RecorderID ID {
            get {
                return RecorderID.DUMPER_TRANSFORMS;
            }
        }

        /// <summary>
        /// Added only to objects carrying a DumperDescriptor, which Init relies on.
        /// </summary>
        public override bool ShouldAddRecorder() {
            return ObjectUtil.IsNotNull(GetComponent<DumperDescriptor>());
        }


        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }


        protected override void WriteDefaultData() {
            // The count is cast to short because the player reads it with ReadInt16.
            Writer.Write((short)_dumperComponents.Count);
        }

        protected override void Init() {
            DumperDescriptor descriptor = GetComponent<DumperDescriptor>();

            _dumperComponents.Add(descriptor.dumpAxis); //0

            _dumperComponents.Add(descriptor.telescopicCylinder.axis); //1
            _dumperComponents.Add(descriptor.telescopicCylinder.link); //2
            
            for (int i = 0; i < descriptor.telescopicCylinder.pistons.Length; i++) {
                _dumperComponents.Add(descriptor.telescopicCylinder.pistons[i].t);//3
            }

            _data = new ReplayMultipleTransformData(_dumperComponents);
        }

        protected override void DoRecord() {
            // Builds a new snapshot each time, so every record reflects the transforms at the
            // moment of writing.
            _data = new ReplayMultipleTransformData(_dumperComponents);

            _data.Write(Writer);
        }

        protected override bool HasToRecord() {
            return ReplayUtils.AnyHasMoved(_dumperComponents);
        }

        protected override void Dispose() {
            _dumperComponents?.Clear();
            _dumperComponents = null;
            base.Dispose();
        }
    }
}
