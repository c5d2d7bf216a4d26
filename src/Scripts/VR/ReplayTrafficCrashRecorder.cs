/*
 * Records the world transforms of this object's children for replay. Init lists the children and
 * builds a first block from the scenery's unusedAssetsPosition. HasToRecord asks for a record on
 * the first two frames and whenever any child moved. DoRecord writes that prepared block on the
 * first frame and a fresh snapshot after that. Dispose writes lastIndex plus Rate followed by
 * another block built like the first.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

public class ReplayTrafficCrashRecorder : ReplayBaseRecorder
{
    List<Transform> vehicles = new List<Transform>();
    private ReplayMultipleTransformData data;
    [Inject]
    private IGlobalSceneryService _globalScenery;
    private bool secondFrame = false;

    #region Interface

    public override RecorderID ID
    {
        get
        {
            return RecorderID.TRAFFIC_CRASH;
        }
    }

    protected override void Init()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            vehicles.Add(transform.GetChild(i));
        }

        data = new ReplayMultipleTransformData(_globalScenery.SceneryData.unusedAssetsPosition, Vector3.zero, vehicles.Count);
    }

    protected override void WriteDefaultData()
    {
        // Written as a short to match the player's ReadInt16, so more than 32767 children would
        // not fit.
        Writer.Write((short)vehicles.Count);
    }

    protected override void DoRecord()
    {
        // The first frame writes the block from Init rather than a snapshot, and sets secondFrame
        // so the next frame records too.
        if (FirstFrame)
        {
            data.Write(Writer);
            secondFrame = true;
        }
        else
        {
            secondFrame = false;
            // Captures the children's current transforms.
            data = new ReplayMultipleTransformData(vehicles);
            data.Write(Writer);
        }
    }

    protected override bool HasToRecord()
    {
        if (FirstFrame || secondFrame)
            return true;

        foreach (Transform tr in vehicles)
        {
            // Any one child that moved is enough to record the whole set.
            if (ReplayUtils.HasMoved(tr))
                return true;
        }

        return false;
    }

    protected override void Dispose()
    {
        Writer.Write(lastIndex + Rate);
        data = new ReplayMultipleTransformData(_globalScenery.SceneryData.unusedAssetsPosition, Vector3.zero, vehicles.Count);
        data.Write(Writer);
    }

    public override void DefaultConfiguration()
    {
        base.DefaultConfiguration();
        // Overrides the base reservation with 1500 KB.
        MemoryReservationInKiloBytes = 1500;
    }

    public override bool ShouldAddRecorder()
    {
        // Only objects whose name contains "TrafficCrash" get this recorder.
        return name.Contains("TrafficCrash");
    }
    #endregion
}
