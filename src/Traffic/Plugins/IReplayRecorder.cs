using System;
using System.IO;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

// The project's IReplayRecorder: the public surface of ReplayBaseRecorder, which implements it.
namespace TellaDor.Services.Replay
{
    public interface IReplayRecorder
    {
        int Rate { get; }
        int MemoryReservationInKiloBytes { get; }
        RecorderID ID { get; }
        MemoryStream RecordStream { get; }
        event Action<IReplayRecorder> OnDispose;
        void InitRecorder();
        void Record(int index);
        bool NeedToRecord(int index);
        bool ShouldAddRecorder();
        void DefaultConfiguration();
    }
}
