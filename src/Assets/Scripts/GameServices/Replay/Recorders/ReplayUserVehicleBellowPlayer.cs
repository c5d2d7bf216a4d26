/*
 * Replays bellow parts by setting each direct child of the "root" transform to its recorded world
 * position and Euler rotation. InitPlayer collects the children in hierarchy order. LoadData reads
 * the part count header, then frames until a -1 index marker. Play applies the frame for a replay
 * index. Parts are matched by list position, so the child order must match the recorder's.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleBellowPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {

        [Inject] private ISceneReplayService replayService;

        private List<Transform> bellows = new List<Transform>();

        int length;

        ReplayMultipleTransformData current;
        ReplayMultipleTransformData next;


        public override void InitPlayer()
        {
            // Same lookup and the same child iteration order as the recorder, which keeps the
            // indices aligned.
            var _root = TransformUtils.FindChildByName(transform, "root");

            foreach (Transform bellow in _root)
            {
                bellows.Add(bellow);
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Part count written by the recorder as a short. It sizes each frame and bounds the
            // Play loop.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (var index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                var data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            bellows.Clear();
            bellows = null;
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // Loops up to the recorded count, so the hierarchy needs at least that many children.
            for (var i = 0; i < length; i++)
            {
                bellows[i].position = data.Transforms[i].Position;
                bellows[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }
    }
}
