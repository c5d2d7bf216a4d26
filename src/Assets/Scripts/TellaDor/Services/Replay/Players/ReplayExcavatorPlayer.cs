/*
 * Replays excavator arm motion by setting each tracked transform's position and Euler rotation
 * from the recorded frame. InitPlayer builds a fixed list of seventeen transforms from
 * ExcavatorDescriptor. LoadData reads the transform count once and then records until a -1 index.
 * Play writes entry i of the record to list slot i.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayExcavatorPlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
        private List<Transform> _excavatorComponents = new List<Transform>();
        private int _length;

        public override void InitPlayer() {
            ExcavatorDescriptor descriptor = GetComponent<ExcavatorDescriptor>();

            // This order, slots 0 to 16, must stay identical to the one in the excavator recorder,
            // since records identify transforms by position only.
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
        }

        public override void Play(int index) {
            ReplayMultipleTransformData replayData = RecordData.Get(index);
            // Iterates the count read from the file, so a recording must hold no more transforms
            // than the seventeen collected here.
            for (int i = 0; i < _length; i++) {
                Transform transform = _excavatorComponents[i];
                transform.position = replayData.Transforms[i].Position;
                transform.eulerAngles = replayData.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader) {
            // Read as a 16-bit value, matching the short the recorder writes in WriteDefaultData.
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex) {
            LoadDefaultData(reader);
            // Each record is a 32-bit frame index followed by its transform data; an index of -1
            // ends the list.
            for (int record = reader.ReadInt32(); record != -1; record = reader.ReadInt32()) {
                var replayData = new ReplayMultipleTransformData(_length);
                replayData.Read(reader);

                RecordData.Add(record, replayData);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy() {
            _excavatorComponents.Clear();
            _excavatorComponents = null;
        }
    }
}
