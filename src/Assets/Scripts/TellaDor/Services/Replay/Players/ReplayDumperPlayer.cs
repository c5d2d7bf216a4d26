/*
 * Replays the dumper body by moving its transforms to recorded positions and Euler rotations.
 * InitPlayer collects the transforms from DumperDescriptor in the same order the dumper recorder
 * uses. LoadData reads the transform count and then the records. Play copies entry i of a record
 * onto list slot i.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayDumperPlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
        private List<Transform> _dumperComponents = new List<Transform>();
        private int _length;

        public override void InitPlayer() {
            DumperDescriptor descriptor = GetComponent<DumperDescriptor>();

            _dumperComponents.Add(descriptor.dumpAxis); //0

            _dumperComponents.Add(descriptor.telescopicCylinder.axis); //1
            _dumperComponents.Add(descriptor.telescopicCylinder.link); //2
            
            // Pistons take slots from index 3 on, one slot per piston, so the slot count depends
            // on the descriptor's piston array.
            for (int i = 0; i < descriptor.telescopicCylinder.pistons.Length; i++) {
                _dumperComponents.Add(descriptor.telescopicCylinder.pistons[i].t);//3
            }
        }

        public override void Play(int index) {
            ReplayMultipleTransformData replayData = RecordData.Get(index);
            // Iterates the count read from the file, not the list size, so the scene's piston
            // count must match the recording's.
            for (int i = 0; i < _length; i++) {
                Transform transform = _dumperComponents[i];
                transform.position = replayData.Transforms[i].Position;
                transform.eulerAngles = replayData.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader) {
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex) {
            LoadDefaultData(reader);
            for (int record = reader.ReadInt32(); record != -1; record = reader.ReadInt32()) {
                var replayData = new ReplayMultipleTransformData(_length);
                replayData.Read(reader);

                RecordData.Add(record, replayData);
            }

            RecordData.FinishTimeline(lastIndex);
        }
        
        protected override void DoDestroy() {
            _dumperComponents.Clear();
            _dumperComponents = null;
        }
    }
}
