/*
 * Plays back a recorded session. InitializeInScene removes replay-registered scene objects and
 * starts a coroutine that reads the open file's header and object records. For each record the
 * coroutine spawns the prefab and wraps it in a ReplayPlayerController keyed by instance ID. Once
 * all are built, FinishInitialization finalizes them, sets the physics step to ReplayStep and
 * raises OnServiceReady. FixedUpdate then advances currentTime while playing, converts it to a
 * frame index and sends that index to every controller. Assigning IsPlaying pauses or unpauses all
 * controllers and raises the pause or play events.
 */
using System;
using System.IO;
using UnityEngine;
using TellaDor.Services.Registry;
using Zenject;
using System.Collections.Generic;
using System.Collections;

namespace TellaDor.Services.Replay
{
    public class ReplaySceneService : MonoService, ISceneReplayService
    {
        [Inject] private DiContainer container;
        [Inject] private IOrchestrator orchestrator;
        [Inject] private IGameObjectCreationService gameObjectCreationService;
        [Inject] private ReplayFileManager replayFile;
        [Inject] private IRegistryService registryService;

        [Inject] PlayReplaySignal _playReplaySignal;
        [Inject] PauseReplaySignal _pauseReplaySignal;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public event ReplayProgress OnReplayProgress;

        public event Action OnReplayPause;
        public event Action OnReplayPlay;
        private int currentIndex;
		List<GameObject> _graphicVehicles;

        public int CurrentReplayIndex
        {
            get { return currentIndex; }
            private set
            {
                // Raises low values to 10: setting 3 stores 10 and setting 250 stores 250.
                // FixedUpdate, GoToIndex(float) and StartReplay(float) write through this setter.
                // StartReplay(int) and OnOrchestratorLoaded pass their index to the controllers
                // without it.
                currentIndex = value < 10 ? 10 : value;
            }
        }

        public SessionInfo CurrentReplayHeader
        {
            get { return replayFile.Session; }
        }

        public float ReplayStep { get; private set; }
        public float CurrentReplayTime { get { return currentTime; }}

        /// <summary>
        /// Total recorded length in seconds. For example, a step of 0.02 with a LastReplayIndex of
        /// 1000 gives 20.
        /// </summary>
        public float LastReplayTime { get { return ReplayStep * LastReplayIndex; } }
        public int LastReplayIndex { get; private set; }

        /// <summary>
        /// Keyed by the instance ID read from the file. CacheReplayFile fills it and
        /// FinalizeInScene empties it.
        /// </summary>
        private Dictionary<int, ReplayPlayerController> replayControllers = new Dictionary<int, ReplayPlayerController>();
        
        private readonly string logTag = "ReplayService";
        public bool IsPlaying
        {
            get { return isPlaying; }
            // Every assignment runs SetPause, even when the value does not change. SetPause pauses
            // or unpauses all controllers and raises the matching event and signal.
            private set
            { 
                isPlaying = value;
                SetPause();
            }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports failure and returns before touching the file or the scene.
            if (CheckInstance())
            {
                if(OnServiceFailed != null) OnServiceFailed(this, ServiceInitializationFailedError.ServiceAlreadyInitialized, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE, 
                    string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            // The header and records come from replayFile.Reader, so the file has to be open
            // already.
            if (!replayFile.IsOpen)
            {
                if (ObjectUtil.IsNotNull(OnServiceFailed)) OnServiceFailed.Invoke(this, ServiceInitializationFailedError.FilesRequiredForServiceNotFound, 
                    ErrorCodes.CODE_REPLAY_READER_NULL,
                    "binary_reader_null");
                return;
            }

            // Existing replay-registered objects are removed before the spawned copies from the
            // file are created.
            DeleteSceneReplayObjects();

            StartCoroutine(CacheReplayFile());
            // Unsubscribed in FinalizeInScene. The handler sends every controller to frame 5.
            orchestrator.OnLoadComplete += OnOrchestratorLoaded;
        }

        private void DeleteSceneReplayObjects()
        {
            var registerIndetities = FindObjectsOfType<RegistrableIdentity>();
            for (var i = 0; i < registerIndetities.Length; i++)
            {
                // Objects whose name contains "Service", and objects not registered under
                // RegistryType.Replay, are kept. All others are destroyed.
                if (registerIndetities[i].name.Contains("Service") || registerIndetities[i].IsRegistredOnType(RegistryType.Replay) == false)
                {
                    continue;
                }

                DestroyImmediate(registerIndetities[i].gameObject);
            }

            registerIndetities = null;
        }

        public void OnExerciseEndInScene()
        {
            
        }

        public void FinalizeInScene()
        {
            foreach (var replayPlayerController in replayControllers.Values)
            {
                replayPlayerController.Destroy();
            }

            replayControllers.Clear();
            replayFile.CloseFile();
            orchestrator.OnLoadComplete -= OnOrchestratorLoaded;
        }

        public void StartReplay(int index)
        {
            // currentTime is set first so that FixedUpdate counts on from this frame. Setting
            // IsPlaying unpauses the controllers before they are moved to the index.
            currentTime = index * ReplayStep;
            IsPlaying = true;
            GoToIndex(index);
        }

        public void StartReplay(float normalizedTime)
        {
            // Example: a LastReplayIndex of 1000 with normalizedTime 0.5 gives index 500. A
            // normalizedTime of 0.005 gives 5, which the setter raises to 10.
            CurrentReplayIndex = Mathf.FloorToInt(LastReplayIndex * normalizedTime);
            currentTime = CurrentReplayIndex * ReplayStep;
            StartReplay(CurrentReplayIndex);
        }

        //Called when the user requests a pause on the replay. The current (informed) state does not represent the actual replay state
        public void SendReplayPause()
        {
            if (ObjectUtil.IsNotNull(OnReplayPause)) OnReplayPause();
             if (ObjectUtil.IsNotNull(_pauseReplaySignal))
                _pauseReplaySignal.Fire();
        }

        //Called when the user requests a play signal. The current (informed) state does not represent the actual replay state
        public void SendReplayPlay()
        {
            if (ObjectUtil.IsNotNull(OnReplayPlay)) OnReplayPlay();
            if (ObjectUtil.IsNotNull(_playReplaySignal))
                _playReplaySignal.Fire();
        }

        public void PauseReplay()
        {
            IsPlaying = false;
        }

        public void StopReplay()
        {
            // Same as PauseReplay: it only clears IsPlaying, leaving currentTime and the index
            // where they are.
            IsPlaying = false;
        }

        private void SetPause()
        {
            if (IsPlaying == false)
            {
                foreach (var controller in replayControllers.Values)
                {
                    controller.Pause();
                }

                SendReplayPause();
            }
            else
            {
                foreach (var controller in replayControllers.Values)
                {
                    controller.Unpause();
                }

                SendReplayPlay();
            }
        }

        public void GoToIndex(float timeNormalized)
        {
            // Maps 0..1 onto 0..LastReplayTime seconds and then onto a frame index. The setter's
            // clamp applies before every controller plays that frame.
            CurrentReplayIndex =  RealTimeToIndex ( MathUtils.Scale(timeNormalized, 0, 1, 0, LastReplayTime) );
            GoToIndex(CurrentReplayIndex);
        }

        /// <summary>
        /// Sends the same frame to every controller. This overload applies no clamp.
        /// </summary>
        private void GoToIndex(int index)
        {
            foreach (var controller in replayControllers.Values)
            {
                controller.Play(index);
            }
        }

        public IEnumerator CacheReplayFile()
        {
            logger.Log(logTag, "Caching Replay File");

            // Counts spawned objects so the coroutine can yield for one frame after every 10th.
            int pauseIndex = 0;
            BinaryReader reader = replayFile.Reader;

            // The file header is a float step length in seconds, followed by the last frame index
            // as an Int32.
            ReplayStep = reader.ReadSingle();
            LastReplayIndex = reader.ReadInt32();

            var guid = reader.ReadString();
            // Each record starts with a GUID string. The literal "@EF" ends the record list.
            while (ObjectUtil.IsNotNull(guid) && guid != "@EF")
            {
                var go = registryService.GetGameObjectByGUID(guid, RegistryType.Replay);
                // In every record, the Int32 instance ID follows the GUID.
                var instanceId = reader.ReadInt32();
                if (ObjectUtil.IsNull(go))
                {
                    string notFound = string.Format("GameObject with replayID [{0}] not found", guid);
                    logger.LogError(logTag, notFound);
                    if (ObjectUtil.IsNotNull(OnServiceFailed)) OnServiceFailed.Invoke(this, ServiceInitializationFailedError.FilesRequiredForServiceNotFound,
                        ErrorCodes.CODE_REPLAY_ERR_GETTING_REGPREFAB, notFound);
                    // Stops without calling FinishInitialization, so OnServiceReady is never
                    // raised for this file.
                    yield break;
                }

                var spawnedGo = gameObjectCreationService.Create(go);
                spawnedGo.GetComponent<RegistrableIdentity>().InstanceID = instanceId;
                // The controller receives the shared reader, so any data it reads belongs to this
                // object and sits before the next GUID. A repeated instance ID makes
                // Dictionary.Add throw.
                replayControllers.Add(instanceId, new ReplayPlayerController(spawnedGo, container, reader, LastReplayIndex));

                if (MathUtils.IsMultipleOf(++pauseIndex, 10))
                    yield return null;

                guid = reader.ReadString();
            }

            yield return null;
            FinishInitialization();
        }

        public List<GameObject> GraphicVehicles
        {
            get{ return _graphicVehicles; }
            set
            {
                // The list is stored before the event fires, so handlers see the new value.
                _graphicVehicles = value;
                if(ObjectUtil.IsNotNull(OnGraphicVehicleReplay))
                    OnGraphicVehicleReplay();
            }
        }

        public event Action OnGraphicVehicleReplay;

        private void FinishInitialization()
        {
            foreach (var playerController in replayControllers.Values)
            {
                playerController.FinishInitialization();
            }
            // From here on, each fixed update advances currentTime by one ReplayStep, unless
            // something else changes fixedDeltaTime.
            Time.fixedDeltaTime = ReplayStep;
            IsServiceReady = true;

            if (OnServiceReady != null) OnServiceReady(this);
        }

        private void OnOrchestratorLoaded()
        {
            // The int literal selects the private int overload, so frame 5 reaches the controllers
            // without the clamp to 10.
            GoToIndex(5);
        }

        public GameObject GetReplayObjectById(int id)
        {
            // Throws KeyNotFoundException for an ID that was not read from the file.
            return replayControllers[id].ReplayGo;
        }

        public T FindReplayObjectOfType<T>() where T : UnityEngine.Object
        {
            // Searches the whole scene, not only the objects owned by the replay controllers.
            return FindObjectOfType<T>();
        }

        public float GetPercentageFromCurrentIndex()
		{
			// Example: a step of 0.02 at index 10 gives the span 0.2 to 0.22 seconds, and
			// currentTime is scaled from that span onto 0..1.
			float indexRealTime = CurrentReplayIndex * ReplayStep;
			float nextIndexRealTime = indexRealTime + ReplayStep;

			return MathUtils.Scale(
				currentTime, 
				indexRealTime, 
				nextIndexRealTime, 
				0f, 
				1f);
		}

        public int TimeToIndex( float time )
        {
            return RealTimeToIndex(time);
        }
        
        private int RealTimeToIndex( float time ) 
        {
            // The cast to int truncates the scaled value, dropping any fraction of a frame.
            return (int) MathUtils.Scale(time, 0, LastReplayTime, 0 , LastReplayIndex);
        }

        public float GetRealTimeCurrentPositionSlider(float timeNormalized)
        {
            return MathUtils.Scale(timeNormalized, 0, 1, 0 , LastReplayTime);
        }

        private float currentTime;
        private bool isPlaying;

        private void FixedUpdate()
        {
            // Nothing advances until FinishInitialization has run and playback is on.
            if (!IsServiceReady)
                return;

            if (!IsPlaying)
                return;

            currentTime += Time.fixedDeltaTime;
            CurrentReplayIndex = RealTimeToIndex(currentTime);
            // Reaching the last index stops playback through IsPlaying, which pauses every
            // controller. That final index is never sent to the controllers.
            if (CurrentReplayIndex >= LastReplayIndex)
            {
                IsPlaying = false;
                return;
            }

            GoToIndex(CurrentReplayIndex);
            // Reports progress as a fraction of frames: 250 of 1000 reports 0.25.
            if (OnReplayProgress != null) OnReplayProgress((float)CurrentReplayIndex / LastReplayIndex);
        }
    }
}
