/*
 * Replays vehicle doors by setting each door transform to its recorded world position and Euler
 * rotation. InitPlayer gathers children whose names contain "Door_0" under every door animator and
 * disables those animators. LoadData reads the door count, then frames until a -1 index. Play
 * applies the frame for a given index. Doors are matched by list position, so the collection order
 * must match the recorder's.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleDoorPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {

        [Inject] private ISceneReplayService replayService;

        /// <summary>
        /// Ordered by descriptor, then by name match, the same nesting the recorder uses.
        /// </summary>
        private List<Transform> Doors = new List<Transform>();

        int length;

        ReplayMultipleTransformData current;
        ReplayMultipleTransformData next;

        public override void InitPlayer()
        {
            var script = GetComponent<DoorsHandler>();
            foreach (var doorsDescritor in script.doorsDescritors)
            {
                foreach (var door in TransformUtils.FindAllChildsByPartialName(doorsDescritor.animator.transform,
                    "Door_0"))
                {
                    Doors.Add(door);
                }

                // Disabling the animator stops it from driving the doors during replay, so only
                // Play moves them.
                doorsDescritor.animator.enabled = false;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // Each entry is an Int32 index followed by one frame, and -1 ends the list.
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
            Doors.Clear();
            Doors = null;
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // Pairs the i-th collected door with the i-th recorded transform. If there are fewer
            // doors than the recorded count, the list indexer throws.
            for (var i = 0; i < length; i++)
            {
                Doors[i].position = data.Transforms[i].Position;
                Doors[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }
    }
}
