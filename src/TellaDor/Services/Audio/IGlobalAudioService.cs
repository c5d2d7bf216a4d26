using System;
using TellaDor.Configuration;
using TellaDor.Wrapper.Logging;
using UnityEngine;
using Zenject;

// The project's IGlobalAudioService: the public surface of GlobalAudioService, which implements it, plus IGlobalService.
namespace TellaDor.Services.Audio
{
    public interface IGlobalAudioService : IGlobalService
    {
        void Dispose();
        string CurrentAudioBank();
        PlayingAudioId PlayEvent(AudioID audio, GameObject obj);
        void StopEvent(PlayingAudioId id);
        void SetState(AudioGroupID state);
        void SetSwitch(AudioGroupID state, GameObject go);
        void SetValue(AudioID variable, float value);
        void SetValue(AudioID variable, float value, GameObject go);
        void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go);
        bool IsBankLoaded();
    }
}
