/*
 * Wraps the Wwise sound engine behind the service interface: GlobalInitialization loads the
 * configured bank, marks the service ready and raises OnServiceReady, and Dispose stops all sounds
 * and then unloads that bank. The bankLoaded flag is set only by a successful load, and it gates
 * PlayEvent and StopEvent. State, switch, RTPC and aux-send calls go straight to the engine.
 * Managers derived from BaseAudioManager reach the engine through these methods.
 */
using System;
using Zenject;
using TellaDor.Configuration;
using TellaDor.Wrapper.Logging;
using UnityEngine;

namespace TellaDor.Services.Audio
{
    public class GlobalAudioService : MonoBehaviour, IGlobalAudioService
    {
        [Inject]
        private IConfiguration configuration;

        private bool bankLoaded = false;
        private string currentLoadedBank = string.Empty;

        public string ServiceName => this.GetType().Name;

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;

        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            if (ObjectUtil.IsNotNull(configuration.ProductModel.Audiobank))
            {
                LoadBank(configuration.ProductModel.Audiobank);
            }

            // Readiness is set even when no bank is configured or the load fails; callers use
            // IsBankLoaded to know whether events can play.
            this.IsServiceReady = true;

            if (ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady(this);
        }

        public void Dispose()
        {
            AkSoundEngine.StopAll();

            if (ObjectUtil.IsNotNull(configuration.ProductModel.Audiobank))
            {
                UnloadBank(configuration.ProductModel.Audiobank);
            }
        }

        private void LoadBank(string bank)
        {
            uint idToNotify;
            // Only an AK_Success result records the bank; any other result leaves bankLoaded false
            // and CurrentAudioBank empty.
            var loadResult = AkSoundEngine.LoadBank(bank, -1, out idToNotify);

            if (loadResult == AKRESULT.AK_Success)
            {
                bankLoaded = true;
                currentLoadedBank = bank;
            }
        }

        private void UnloadBank(string bank)
        {
            // Skips unloading when the earlier load never succeeded.
            if (bankLoaded) AkBankManager.UnloadBank(bank);
        }

        public string CurrentAudioBank()
        {
            return currentLoadedBank;
        }

        public PlayingAudioId PlayEvent(AudioID audio, GameObject obj)
        {
            // Returns null when no bank is loaded, so callers must handle a null playing id.
            return IsBankLoaded() ? new PlayingAudioId(AkSoundEngine.PostEvent(audio.Name, obj)) : null;
        }

        public void StopEvent(PlayingAudioId id)
        {
            if (!bankLoaded) return;

            AkSoundEngine.StopPlayingID(id.Id);
        }

        public void SetState(AudioGroupID state)
        {
            AkSoundEngine.SetState(state.GroupName, state.Name);
        }

        public void SetSwitch(AudioGroupID state, GameObject go)
        {
            AkSoundEngine.SetSwitch(state.GroupName, state.Name, go);
        }

        public void SetValue(AudioID variable, float value)
        {
            AkSoundEngine.SetRTPCValue(variable.Name, value);
        }

        public void SetValue(AudioID variable, float value, GameObject go)
        {
            AkSoundEngine.SetRTPCValue(variable.Name, value, go);
        }

        public void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go)
        {
            AkAuxSendArray auxSendArray = new AkAuxSendArray();
            // The single entry is keyed by the group's numeric Id, not its name; an AudioGroupID
            // built from names alone has Id 0.
            auxSendArray.Add(auxiliary.Id, setValue);

            AkSoundEngine.SetGameObjectAuxSendValues(go, auxSendArray, (uint)auxSendArray.Count());
        }

        public bool IsBankLoaded()
        {
            return bankLoaded;
        }
    }
}
