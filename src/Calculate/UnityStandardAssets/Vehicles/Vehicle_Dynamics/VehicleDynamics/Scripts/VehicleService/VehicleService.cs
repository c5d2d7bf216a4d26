/*
 * Builds the user's motor vehicle and its chain of trailers, tracks when all of them are ready,
 * moves them on spawn requests, and exchanges vehicle info and transform-sync ids with a remote
 * vehicle over network messages. InitializeInScene creates the vehicles and queues NetInitialize
 * as a ready observer, so networking starts only once NotifyReady sees every vehicle ready. Spawn
 * requests from two signals run Respawn, which turns physics off, moves every vehicle, turns
 * physics back on and raises OnCompletedSpawn. That event makes the manual transform sync flag its
 * next sends as respawns. FinalizeInScene disposes the vehicles and tears down the message
 * handlers and coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Signals;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Networking;
using VehicleFactory;
using Zenject;
using System.Linq;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics
{
    public partial class VehicleService : MonoService, IVehicleService 
    {
        #region Exercise Multiplayer

        [Inject] INetworkService netService;
        [Inject] INetworkMessageService netMessageService;
        [Inject] IVehicleDatabaseService databaseService;
        /// <summary>
        /// SendMotorVehicle reads the main vehicle and trailers through this injected service
        /// rather than through this instance's own fields.
        /// </summary>
        [Inject] IVehicleService vehicleService;

        /// <summary>
        /// Remote state is filled only by OnVehicleInfo once both received ids resolve to local
        /// objects; until then remoteMotorVehicle is null and IsRemoteVehicle returns false.
        /// </summary>
        GameObject remoteMotorVehicle;
        GameObject remoteGraphicVehicle;
        NetworkInstanceId currentRemoteMotorVehicle;
        NetworkInstanceId currentRemoteGraphicVehicle;
        RemoteVehicleHelper remoteMotorVehicleHelper;
        public event Action OnRemoteVehicle;
        public VehicleDatabase.UserVehicleHelper RemoteStaticInfo { get; private set; }
        public IRemoteVehicleHelper RemoteMotorVehicle => remoteMotorVehicleHelper; 

        /// <summary>
        /// Runs as a ready observer queued in InitializeInScene, so the main vehicle and the
        /// trailers exist and are ready before any message is sent.
        /// </summary>
        void NetInitialize()
        {
            VehicleInfoInitialize();
            VehicleSyncInitialize();
        }

        /// <summary>
        /// StopAllCoroutines also ends DoManualTransformSync and SynchronizeTransformInterpolation,
        /// which otherwise loop without end.
        /// </summary>
        void NetFinalize()
        {
            VehicleInfoFinalize();
            VehicleSyncFinalize();

            StopAllCoroutines();
        }

        /// <summary>
        /// Scans every Transform under the remote motor vehicle, its root included, and compares
        /// each with t, so the cost grows with that hierarchy on every call.
        /// </summary>
        public bool IsRemoteVehicle(Transform t)
        {
            if (ObjectUtil.IsNull(remoteMotorVehicle))
                return false;

            return remoteMotorVehicle.
            GetComponentsInChildren<Transform>().
            Any(rt => rt == t);
        }

        #region VehicyleInfo

        NetworkMessageID vehicleInfoMessage;

        void VehicleInfoInitialize()
        {
            // The id kept here is what VehicleInfoFinalize unregisters.
            vehicleInfoMessage = netMessageService.RegisterClientMessageHandler<MotorVehicleInitNetMessage>(
            NetMessageType.VEHICLE_INFO, OnVehicleInfo);

            netMessageService.RegisterServerBroadcastOthers<MotorVehicleInitNetMessage>(NetMessageType.VEHICLE_INFO);
            // The first announcement goes out at once; OnVehicleInfo replies to each new info
            // message with another SendMotorVehicle, so a peer that shows up later still learns
            // about this vehicle.
            SendMotorVehicle();
        }

        void VehicleInfoFinalize()
        {
            netMessageService.UnRegisterClientMessageHandler(vehicleInfoMessage);
        }

        void SendMotorVehicle()
        {
            // These two netIds are sent so the receiver can look up both objects with
            // ClientScene.FindLocalObject.
            NetworkIdentity motorVehicleIdentity = motorVehicle.GetComponentInVehicle<NetworkIdentity>();
            NetworkIdentity remoteMotorVehicleIdentity = MainVehicle.Model3D.GetComponent<NetworkIdentity>();
            List<Breakdown.Id> breakdownsList = new List<Breakdown.Id>();
            breakdownsList = vehicleService.MainVehicle.BreakdownController.GetAllVehicleBreakdowns();

            // Trailer breakdown ids are added only if not already in the list; example: main {A,B}
            // and trailer {B,C} give {A,B,C}, Count 3.
            foreach (var item in vehicleService.Trailers)
            {                    
                breakdownsList.AddRange(item.BreakdownController.GetAllVehicleBreakdowns().FindAll(id=> !breakdownsList.Contains(id)));
            }
            netMessageService.ClientSendMessageToServer(
            NetMessageType.VEHICLE_INFO,
            new MotorVehicleInitNetMessage(
                motorVehicleIdentity.netId,
                remoteMotorVehicleIdentity.netId,
                StaticInfo.MenuKey, breakdownsList.Count,breakdownsList));
        }

        void OnVehicleInfo(BaseNetMessage netMsg)
        {
            var message = netMsg as MotorVehicleInitNetMessage;

            // Returning here, before the reply at the end, when the message names the remote
            // vehicle already stored is what stops the two sides from answering each other
            // forever.
            if ((currentRemoteMotorVehicle != null) && currentRemoteMotorVehicle == message.InstanceId)
                return;

            remoteMotorVehicle = ClientScene.FindLocalObject(message.InstanceId);
            remoteGraphicVehicle = ClientScene.FindLocalObject(message.InstanceGraphicId);

            // Remote state changes only when both objects exist locally; otherwise nothing is
            // stored, but the reply below is still sent.
            if (ObjectUtil.IsNotNull(remoteMotorVehicle) && ObjectUtil.IsNotNull(remoteGraphicVehicle))
            {
                currentRemoteMotorVehicle = message.InstanceId;
                currentRemoteGraphicVehicle = message.InstanceGraphicId;
                remoteMotorVehicleHelper = new RemoteVehicleHelper(
                remoteMotorVehicle.transform, remoteGraphicVehicle.gameObject, message.VehicleBreakdownsList);

                // The peer's menu key gives RemoteStaticInfo the same type of record as this
                // side's StaticInfo.
                RemoteStaticInfo = databaseService.GetByMenuKey(message.MenuKey);

                // Raised each time a new remote vehicle id is accepted, after RemoteMotorVehicle
                // and RemoteStaticInfo are set.
                if (ObjectUtil.IsNotNull(OnRemoteVehicle))
                    OnRemoteVehicle();
            }

            SendMotorVehicle();
        }

        #endregion

        #region VehicleSync

        NetworkMessageID vehicleSyncsMessage;
        /// <summary>
        /// vehicleTransformSyncs holds this side's syncs, sent by DoManualTransformSync;
        /// remoteTransformSyncs holds the peer's syncs resolved from its netIds, whose SyncTime
        /// values are aligned by SynchronizeTransformInterpolation.
        /// </summary>
        List<TransformSync> vehicleTransformSyncs;
        List<TransformSync> remoteTransformSyncs;
        Coroutine transformCoroutine;

        void VehicleSyncInitialize()
        {
            vehicleSyncsMessage = netMessageService.RegisterClientMessageHandler<MultipleNetIdentityNetMessage>(
            NetMessageType.VEHICLE_TRANSFORM_SYNCS,OnOtherSyncs);
            netMessageService.RegisterServerBroadcastOthers<MultipleNetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_SYNCS);            
            // LoadTransformSyncs has to run first, because SendTransformSyncs and
            // InitManualTransformSync both read the list it builds.
            LoadTransformSyncs();
            SendTransformSyncs();
            InitManualTransformSync();
        }

        void VehicleSyncFinalize()
        {
            netMessageService.UnRegisterClientMessageHandler(vehicleSyncsMessage);
            // Unhooks the respawn flag added in InitManualTransformSync.
            OnCompletedSpawn -= SendRespawnToInterpolation;

            StopAllCoroutines();

            // Destroys each local TransformSync component, skipping entries ObjectUtil reports as
            // null.
            if (ObjectUtil.IsNotNull(vehicleTransformSyncs))
            {
                foreach (var item in vehicleTransformSyncs)
                {
                    if (ObjectUtil.IsNotNull(item))
                        GameObject.Destroy(item);
                }
                vehicleTransformSyncs.Clear();
                vehicleTransformSyncs = null;
            }
        }

        void LoadTransformSyncs()
        {
            vehicleTransformSyncs = new List<TransformSync>();
            // The main vehicle's syncs come first, then each trailer's in chain order, which sets
            // the order of netIds in SendTransformSyncs.
            vehicleTransformSyncs.AddRange(MainVehicle.GetComponentsInVehicle<TransformSync>());

            if (HasTrailers)
            {
                foreach (var trailer in Trailers)
                {
                    vehicleTransformSyncs.AddRange(trailer.GetComponentsInVehicle<TransformSync>());
                }
            }
        }

        void SendTransformSyncs()
        {
            // Only netIds travel; the receiver rebuilds its own list from them.
            netMessageService.ClientSendMessageToServer(
                NetMessageType.VEHICLE_TRANSFORM_SYNCS, new MultipleNetIdentityNetMessage(
                    vehicleTransformSyncs.Select(sync => sync.netId).ToList()
                )
            );
        }

        void OnOtherSyncs(BaseNetMessage message)
        {
            var vehicleTransformMessage = message as MultipleNetIdentityNetMessage;

            // Rebuilds only when no remote list exists or the id count differs. Unresolved ids are
            // dropped, so example: 3 ids with one not spawned yet give 2 syncs, and the next 3-id
            // message rebuilds again.
            if (ObjectUtil.IsNull(remoteTransformSyncs) || (vehicleTransformMessage.instancesId.Count != remoteTransformSyncs.Count))
            {
                remoteTransformSyncs = new List<TransformSync>();

                foreach (var item in vehicleTransformMessage.instancesId)
                {
                    GameObject remoteObject = ClientScene.FindLocalObject(item);
                    // Ids that do not resolve locally, or whose object has no TransformSync, are
                    // left out.
                    TransformSync remoteSync = remoteObject != null ? remoteObject.GetComponent<TransformSync>() : null;
                    if (remoteSync != null)
                        remoteTransformSyncs.Add(remoteSync);
                }
                // Replying with this side's ids after each rebuild lets the peer rebuild too; the
                // exchange stops once both sides see matching counts.
                SendTransformSyncs();

                // Stops the previous interpolation loop so only one runs over the current remote
                // list.
                if (ObjectUtil.IsNotNull(transformCoroutine))
                    StopCoroutine(transformCoroutine);

                transformCoroutine = StartCoroutine(SynchronizeTransformInterpolation());
            }
        }

        /// <summary>
        /// Automatic syncing is switched off for every local sync so that DoManualTransformSync
        /// sends them all with one shared timestamp.
        /// </summary>
        void InitManualTransformSync()
        {
            foreach (var sync in vehicleTransformSyncs)
            {
                sync.StopAutomaticSync();
            }

            StartCoroutine(DoManualTransformSync());
            OnCompletedSpawn += SendRespawnToInterpolation;
        }

        void SendRespawnToInterpolation()
        {
            // Read by DoManualTransformSync as the number of send rounds still flagged as a
            // respawn.
            respawned = 4;
        }

        IEnumerator DoManualTransformSync()
        {
            WaitForSeconds sendInterval = new WaitForSeconds(0.1f);
            
            while (true)
            {
                // While disconnected nothing is sent and respawned is not counted down, so pending
                // respawn rounds wait for the connection.
                if(!netService.IsConnected())
                {
                    yield return sendInterval;
                    continue;
                }
                // Every sync in one round gets this same timestamp.
                float timeStamp = Time.timeSinceLevelLoad;

                foreach (var sync in vehicleTransformSyncs)
                {
                    if (ObjectUtil.IsNotNull(sync))
                        sync.SendTransforms(timeStamp,respawned > 0);
                }

                // Counts down and is clamped at zero. After respawned = 4 the rounds send true,
                // true, true, true, then false, about 0.4 s of flagged sends at 0.1 s per round.
                respawned--;
                if(respawned < 0)
                    respawned = 0;    
                    
                yield return sendInterval;
            }
        }

        int respawned = 0;

        IEnumerator SynchronizeTransformInterpolation()
        {
            WaitForSeconds seconds = new WaitForSeconds(0.1f);

            while (true)
            {
                yield return seconds;

                // Aligning needs at least two remote syncs.
                if (ObjectUtil.IsNull(remoteTransformSyncs) || (remoteTransformSyncs.Count <= 1))
                    continue;

                // Copies the first remote sync's SyncTime to every other one each 0.1 s; example:
                // times 5.0, 4.9 and 5.1 all become 5.0.
                float currentSyncTime = remoteTransformSyncs[0].SyncTime;

                for (int i = remoteTransformSyncs.Count - 1; i > 0 ; i--)
                {
                    remoteTransformSyncs[i].SyncTime = currentSyncTime;
                }
            }
        }

        /// <summary>
        /// vehicleTransformSyncs must already exist, so this is for use after
        /// VehicleSyncInitialize. The new sync joins manual sending, and the full id list is sent
        /// to the peer again.
        /// </summary>
        public void AddTransformsSync(TransformSync sync)
        {
            vehicleTransformSyncs.Add(sync);
            sync.StopAutomaticSync();
            SendTransformSyncs();
        }

        /// <summary>
        /// Unlike AddTransformsSync, no new id list is sent here, so the peer keeps its current
        /// remote list.
        /// </summary>
        public void RemoveTransformsSync(TransformSync sync)
        {
            if (vehicleTransformSyncs.Contains(sync))
            {
                vehicleTransformSyncs.Remove(sync);
            }
        }
        #endregion

        #endregion
        


        [DefaultValue(false)]
        public bool IsSpawning { get; private set; }

        public event Action OnStartSpawn;
        public event Action OnCompletedSpawn;
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public VehicleDatabase.UserVehicleHelper StaticInfo { get; private set; }
        public bool HasTrailers { get; private set; }
        public IUserVehicle MainVehicle => motorVehicle;
        public IUserVehicle[] Trailers => trailers;
        /// <summary>
        /// The last entry of vehicles: the final trailer, or the main vehicle when there are no
        /// trailers.
        /// </summary>
        public IUserVehicle LastVehicle => vehicles.Last();
        #region Private
        private readonly string logTag = "User Vehicle";
        private SpawnRequestedSignalByTransform _spawnRequestedSignalByTransform;
        private ICoroutineService _coroutineService;
        private IVehicleFactoryService _vehicleFactoryService;
        private int trailerCount;
        private BaseUserVehicle motorVehicle;
        private IUserVehicle[] trailers;
        private List<BaseUserVehicle> vehicles;
        /// <summary>
        /// Callbacks waiting for readiness; SubscribeVehicleReady fills it, and NotifyReady runs
        /// and then clears it.
        /// </summary>
        private List<Action> vehicleReadyObservers;
        #endregion
        #region Construct
        /// <summary>
        /// Zenject calls this; both spawn signals stay listened to from here until
        /// OnExerciseEndInScene unlistens them.
        /// </summary>
        [Inject]
        public void Construct(SpawnRequestedSignalByTransform spawnRequestedSignalByTransform, 
        SpawnRequestedSignalByVectorQuaternion spawnRequestedSignalByVectorQuaternion, 
        ICoroutineService coroutineService, IVehicleFactoryService vehicleFactoryService)
        {
            _spawnRequestedSignalByTransform = spawnRequestedSignalByTransform;
            _spawnRequestedSignalByVectorQuaternion = spawnRequestedSignalByVectorQuaternion;
            _coroutineService = coroutineService;
            _vehicleFactoryService = vehicleFactoryService;
            
            _spawnRequestedSignalByTransform.Listen(HandleSpawnRequested);
            _spawnRequestedSignalByVectorQuaternion.Listen(HandleSpawnRequestedVectorQuaternion);
        }
        #endregion
        #region Initialize
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports failure through OnServiceFailed with the codes shown and
            // creates no vehicles.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, $"Service {ServiceName} has been instanced twice");
            }
            else
            {
                StaticInfo = _vehicleFactoryService.UserVehicleStaticInfo;
                // Creating the vehicles comes first, because NotifyReady, passed to every
                // vehicle's Initialize, checks the main vehicle and every trailer and acts only
                // once all of them are ready.
                CreateMainVehicle();
                CreateTrailers();
                SubscribeVehicleReady(NetInitialize);
                vehicles.ForEach(vehicle => vehicle.Initialize(NotifyReady));
            }
        }
        #endregion
        #region Finalize
        public void OnExerciseEndInScene()
        {
            _spawnRequestedSignalByTransform.Unlisten(HandleSpawnRequested);
            _spawnRequestedSignalByVectorQuaternion.Unlisten(HandleSpawnRequestedVectorQuaternion);
            // With IsServiceReady cleared, later SubscribeVehicleReady calls queue their callback
            // instead of running it.
            IsServiceReady = false;
        }
        public void FinalizeInScene()
        {
            vehicles.ForEach(vehicle => vehicle.Dispose());
            NetFinalize();
        }
        #endregion

        void CreateMainVehicle()
        {
            // vehicles is created here, so this must run before CreateTrailers, which appends to
            // it and reads motorVehicle.
            vehicles = new List<BaseUserVehicle>();
            var mainVehicle = _vehicleFactoryService.MotorVehicleFactory.InstantiateRoot();
            mainVehicle.Create(
                transform,
                _vehicleFactoryService.MotorVehicleFactory);
            vehicles.Add(mainVehicle);
            motorVehicle = mainVehicle;
        }

        void CreateTrailers()
        {
            // trailerCount and trailers.Length come from the same factory count, so the length
            // check in IsVehicleServiceReady passes whenever this has run.
            trailerCount = _vehicleFactoryService.TrailerFactories.Count;
            HasTrailers = trailerCount > 0;
            trailers = new IUserVehicle[trailerCount];

            for (int i = 0; i < trailers.Length; i++)
            {
                BaseUserVehicle parent;
                VehicleFactory.VehicleFactory parentFactory;

                // Each trailer hitches to the previous link of the chain with that link's factory;
                // example: with two trailers, trailer 0 attaches to the motor vehicle and trailer
                // 1 to trailer 0, built by TrailerFactories[0].
                if (i == 0)
                {
                    parent = motorVehicle;
                    parentFactory = _vehicleFactoryService.MotorVehicleFactory;
                }
                else
                {
                    parent = (BaseUserVehicle) trailers[i - 1];
                    parentFactory = _vehicleFactoryService.TrailerFactories[i - 1];
                }

                TrailerFactory trailerFactory = _vehicleFactoryService.TrailerFactories[i];
                BaseUserVehicle swapVehicle = trailerFactory.InstantiateRoot();
                swapVehicle.Create(transform, trailerFactory, parent, parentFactory);
                trailers[i] = swapVehicle;
                vehicles.Add(swapVehicle);
            }
        }
/// <summary>
/// Null callbacks are ignored. Once the service is ready a callback runs at once and is never
/// stored; before that it waits in vehicleReadyObservers for NotifyReady.
/// </summary>
public void SubscribeVehicleReady(Action callback) {
            if (callback == null) return;
            if (IsServiceReady) {
                callback();
            } else {
                if (vehicleReadyObservers == null) vehicleReadyObservers = new List<Action>();
                vehicleReadyObservers.Add(callback);
            }
        }

        /// <summary>
        /// Does nothing until every vehicle reports ready; then it sets IsServiceReady, runs and
        /// clears the queued callbacks, and raises OnServiceReady. With one trailer, the first of
        /// the two calls can do nothing.
        /// </summary>
        void NotifyReady()
        {
            if (IsVehicleServiceReady())
            {
                IsServiceReady = true;
                foreach (var action in vehicleReadyObservers)
                {
                    action();
                }
                vehicleReadyObservers.Clear();
                OnServiceReady?.Invoke(this);
                logger.Log(logTag, "User Vehicle loaded");
            }
        }

        bool IsVehicleServiceReady()
        {
            // With zero trailers All returns true, so only the main vehicle's IsReady decides.
            bool trailerCountMatches = trailers.Length == trailerCount;
            if (trailerCountMatches)
            {
                bool allTrailersReady = trailers.All(trailer => trailer.IsReady);
                if (allTrailersReady)
                {
                    return MainVehicle.IsReady;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first vehicle, in creation order, whose IsChild accepts t, or null if none
        /// does.
        /// </summary>
        public IUserVehicle GetUserVehicleWithChild(Transform t)
        {
            return vehicles.FirstOrDefault(vehicle => vehicle.IsChild(t));
        }

        void HandleSpawnRequested(Transform t)
        {
            Spawn(t);
        }

        void HandleSpawnRequestedVectorQuaternion(Vector3 position, Quaternion rotation)
        {
            Spawn(position, rotation);
        }

        /// <summary>
        /// Before readiness the spawn is put off by subscribing to OnServiceReady, and t's position
        /// and rotation are read when that handler runs, not when the request arrived.
        /// </summary>
        void Spawn(Transform t)
        {
            if (IsServiceReady)
                Spawn(t.position, t.rotation);
            else
                OnServiceReady += service => Spawn(t.position, t.rotation);
        }

        void Spawn(Vector3 position, Quaternion rotation)
        {
            // IsSpawning stays true until Respawn finishes, which takes at least two fixed steps.
            IsSpawning = true;

            if (ObjectUtil.IsNotNull(OnStartSpawn))
                OnStartSpawn();

            StartCoroutine(Respawn(position, rotation));
        }

        IEnumerator Respawn(Vector3 position, Quaternion rotation)
        {
            // Waiting one fixed step before and after moving keeps physics off for the whole move;
            // OnCompletedSpawn is raised only after every vehicle reports PhysicsEnabled.
            yield return new WaitForFixedUpdate();
            vehicles.ForEach(vehicle => vehicle.DisablePhysics());
            vehicles.ForEach(vehicle => vehicle.SetPosition(position, rotation));
            yield return new WaitForFixedUpdate();
            vehicles.ForEach(vehicle => vehicle.EnablePhysics());
            foreach (var vehicle in vehicles)
            {    
                yield return new WaitUntil(() => vehicle.PhysicsEnabled);
            }
            if (ObjectUtil.IsNotNull(OnCompletedSpawn))
                OnCompletedSpawn();

            IsSpawning = false;
        }

        /// <summary>
        /// Yields the main vehicle first, then the trailers in chain order.
        /// </summary>
        public IEnumerator<IUserVehicle> GetEnumerator()
        {
            return vehicles.Cast<IUserVehicle>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
