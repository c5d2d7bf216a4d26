using System.IO;
using UnityEngine;

// The project's IReplayPlayer: the public surface of ReplayBasePlayer, which implements it.
namespace TellaDor.Services.Replay
{
    public interface IReplayPlayer
    {
        void InitPlayer();
        void FinishInitialization();
        void Pause();
        void Unpause();
        void Play(int index);
        void LoadDefaultData(BinaryReader reader);
        void LoadData(BinaryReader reader, int lastIndex );
    }
}
