using TellaDor.Services.Orchestrator;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Base class for audio ISceneAudioManagers
    /// </summary>
    public class BaseAudioManager : MonoBehaviour, ISceneAudioManager
    {
        [Inject]
        protected IGlobalAudioService globalAudioService;
        [Inject]
        protected ISceneAudioService sceneAudioService;

        /// <summary>
        /// Every handle from PlayEvent is added here so Finish can stop it. StopAllSounds sets this
        /// list to null, and after that PlayEvent returns null.
        /// </summary>
        private List<PlayingAudioId> playingAudios = new List<PlayingAudioId>();
        protected bool initialized = false;

        #region Unity callbacks
        protected virtual void InitManager()
        {

        }
        protected virtual void FinalizeManager()
        {

        }
        protected virtual void UpdateManager()
        {

        }
        protected virtual void Start()
        {
            // Only registration happens here; Init and Finish are not called from Unity callbacks
            // in this class.
            sceneAudioService.RegisterManager(this);
        }

        #endregion

        #region ISceneActivityManager

        /// <summary>
        /// Initialize Manager
        /// </summary>
        public void Init()
        {
            // initialized is set only after InitManager returns, so if InitManager throws, Update
            // never calls UpdateManager.
            InitManager();
            initialized = true;
        }

        /// <summary>
        /// Finalize Manager
        /// </summary>
        public void Finish()
        {
            // Cleared first so Update stops calling UpdateManager and OnDestroy does not run
            // Finish a second time.
            initialized = false;
            // Tracked sounds are stopped before the subclass cleanup runs.
            StopAllSounds();
            FinalizeManager();
        }

        /// <summary>
        /// Called by Unity
        /// </summary>
        private void Update()
        {
            if (!initialized) return;

            UpdateManager();
        }

        /// <summary>
        /// Called by Unity
        /// </summary>
        private void OnDestroy()
        {
            // Destroying a manager that is still initialized runs Finish, so its sounds are
            // stopped.
            if (initialized)
                Finish();
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Plays event notifying UIView that the sounds are playing
        /// </summary>
        /// <param name="audioId">Event to be played</param>
        protected PlayingAudioId PlayEvent(AudioID audioId)
        {
            return PlayEvent(audioId, gameObject);
        }

        /// <summary>
        /// Plays event in a gameobject and notifies UIView that the sounds are playing
        /// </summary>
        /// <param name="audioId">Event to be played</param>
        /// <param name="go">GameObject where the event is to be played</param>
        protected PlayingAudioId PlayEvent(AudioID audioId, GameObject go)
        {
            // A null id plays nothing and returns null.
            if (ObjectUtil.IsNull(audioId))
                return null;

            PlayingAudioId playingAudio = globalAudioService.PlayEvent(audioId, go);

            if (ObjectUtil.IsNull(playingAudios)) return null;

            // A null handle from an unloaded bank is added too; StopAllSounds removes nulls before
            // stopping.
            playingAudios.Add(playingAudio);

            return playingAudio;
        }

        /// <summary>
        /// Stops event notifying UIView that the sounds are stopped
        /// </summary>
        /// <param name="audioId">Event to be stopped</param>
        protected void StopEvent(PlayingAudioId audioId, bool remove = true)
        {
            // Through this overload, clearing the handle affects only the local copy, not the
            // caller's variable.
            StopEvent(ref audioId, remove);
        }

        /// <summary>
        /// Stops event notifying UIView that the sounds are stopped
        /// </summary>
        /// <param name="audioId">Event to be stopped</param>
        protected void StopEvent(ref PlayingAudioId audioId, bool remove = true)
        {
            // A null handle is a no-op, so stopping twice through the ref overload does nothing
            // more.
            if (ObjectUtil.IsNull(audioId))
                return;

            globalAudioService.StopEvent(audioId);

            // StopAllSounds passes remove as false because removing items while looping over the
            // list would break the foreach.
            if (ObjectUtil.IsNotNull(playingAudios) && playingAudios.Contains(audioId) && remove)
                playingAudios.Remove(audioId);

            audioId = null;
        }

        /// <summary>
        /// Set a state in wwise with this object
        /// </summary>
        protected void SetState(AudioGroupID state)
        {
            globalAudioService.SetState(state);
        }

        /// <summary>
        /// Set a switch in wwise in the gameobject that is playing this audio
        /// </summary>
        protected void SetSwitch(AudioGroupID state)
        {
            globalAudioService.SetSwitch(state, this.gameObject);
        }

        /// <summary>
        /// Set a switch in wwise in another gameobject
        /// </summary>
        protected void SetSwitch(AudioGroupID state, GameObject go)
        {
            globalAudioService.SetSwitch(state, go);
        }

        /// <summary>
        /// Set parameters in wwise with this object
        /// </summary>
        protected void SetValue(AudioID variable, float value)
        {
            globalAudioService.SetValue(variable, value);    //Example use the speedometer and nedlle force
        }

        /// <summary>
        /// Set a state in wwise in the specified gameobject
        /// </summary>
        protected void SetValue(AudioID variable, float value, GameObject go)
        {
            globalAudioService.SetValue(variable, value, go);  //Example use the tachometers in instruments
        }

        /// <summary>
        /// Set a state in wwise in thie objet
        /// </summary>
        protected void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go)
        {
            globalAudioService.SetAuxiliarySend(auxiliary, setValue, go);
        }

        /// <summary>
        /// Stops all audios in manager
        /// </summary>
        private void StopAllSounds()
        {

            if (ObjectUtil.IsNull(playingAudios)) return;

            // Nulls come from PlayEvent calls made while no bank was loaded.
            CollectionUtils.RemoveAllNulls(playingAudios);

            foreach (PlayingAudioId audioId in playingAudios)
            {
                StopEvent(audioId, false);
            }
            playingAudios.Clear();
            playingAudios = null;
        }
        #endregion
    }
}
