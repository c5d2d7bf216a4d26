/*
 * Replays the recorded transforms of this object's children. InitPlayer lists the children in
 * index order. LoadData reads the vehicle count, then reads blocks keyed by an int ID until a -1
 * sentinel, and closes the timeline at lastIndex. Play copies transform i of the record for a
 * frame onto child i.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

public class ReplayTrafficCrashPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
{
    List<Transform> vehicles = new List<Transform>();
    [Inject]
    private ISceneReplayService replayService;
    private int length;

    //          Interface            //

    public override void InitPlayer()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            vehicles.Add(transform.GetChild(i));
        }
    }

    public override void LoadDefaultData(BinaryReader reader)
    {
        // Read as a 16-bit value to match the recorder's short write.
        length = reader.ReadInt16();
    }

    public override void LoadData(BinaryReader reader, int lastIndex)
    {
        LoadDefaultData(reader);

        // Reads ID and block pairs; an ID of -1 ends the list.
        for (int ID = reader.ReadInt32(); ID != -1; ID = reader.ReadInt32())
        {
            ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
            data.Read(reader);
            RecordData.Add(ID, data);
        }

        RecordData.FinishTimeline(lastIndex);
    }

    protected override void DoDestroy()
    {
        vehicles.Clear();
        vehicles = null;
    }

    public override void Play(int index)
    {
        ReplayMultipleTransformData data = RecordData.Get(index);

        // Loops over the loaded count, so this object needs at least that many children, in the
        // recorder's order.
        for (int i = 0; i < length; ++i)
        {
            vehicles[i].position = data.Transforms[i].Position;
            vehicles[i].eulerAngles = data.Transforms[i].Rotation;
        }
    }
}
