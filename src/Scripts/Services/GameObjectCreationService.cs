using System;
using System.Collections;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Game object instantiation service based on EntityPool that allows clients to add / destroy instances without caring about its
    /// origin or state.
    /// Builds on EntityPool with network support and basic loading/unloading mechanishms over Mono framework like Corroutines.
    /// </summary>
    public class GameObjectCreationService : MonoService, IGameObjectCreationService
    {
    	/// <summary>
    	/// Our poll service that perfomrs the load / instantiation (only one instance per prefab needed as we
    	/// wont lazily instantiate new instances)
    	/// </summary>
        private EntityPool pool;

        //DI

        [Inject]
        private IContextService context;
        [Inject]
        private IBundleService bundleService;

        /// <summary>
        /// Unity DI container during runtime 
        /// </summary>
        [Inject]
        private DiContainer container;

        //EVENTS
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        //External objects subscribe to this callbacks in order to notify when new objects appear on the scene
        public event Action<GameObject> OnGameObjectCreation;
        public event Action<GameObject> OnNetGameObjectCreation;
        public event Action<GameObject> OnReplayGameObjectSpawn;

        /// <summary>
        /// Dictionary containing user callbacks for spawning objects providing:
        /// key: string, the object full resolution on which a callback has been defined, and
        /// value: Action<GameObject>, the callback to be returned as the fully spawned object to be used as the user wants to
        /// </summary>
        private Dictionary<string, List<Action<GameObject>>> spawnCallback;

        //NetService (DI)

        [Inject]
        private INetworkService netService;
        [Inject]
        private INetworkMessageService netMessageService;

        /// <summary>
        /// Current registered MessageId that will be needed to unsubscribe the net service while closing the exercise
        /// </summary>
        private NetworkMessageID networkMessageId;


        private List<NetworkIdentity> spawnedIdentities = new List<NetworkIdentity>(); //Only for dedicated

        private Dictionary<int, Action<GameObject>> netSpawnCallback = new Dictionary<int, Action<GameObject>>(); //Only for clients

        private static int requestId = 0;

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, SMKExceptionId.TWICE_INIT, SMKExceptionType.NOT_SUPPORTED,
                        $"Service {ServiceName} has been instanced twice");
            }
            else
            {
                spawnCallback = new Dictionary<string, List<Action<GameObject>>>();
                
                pool = new EntityPool(bundleService,container);
                RegisterNetMessages();

                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            pool.Destroy();
            spawnCallback.Clear();
            spawnCallback = null;
                
            NetFinalize();
        }


        /// <summary>
        /// Determines whether an entity is available.
        /// </summary>
        /// <returns><c>true</c> if this instance is entity available the specified entityName; otherwise, <c>false</c>.</returns>
        /// <param name="entityName">Entity name.</param>
        public bool IsEntityAvailable(string entityName)
        {
            return pool.HasObject(entityName);
        }

        /// <summary>
        /// Loads entity without instantiating it
        /// </summary>
        /// <param name="entityName">Entity name.</param>
        public void LoadEntity(string entityName)
        {
            pool.LoadEntity(entityName, o => { });
        }

        /// <summary>
        /// Retrieves the instantiable prefab (not instanced)
        /// </summary>
        /// <param name="entityName">Entity name.</param>
        /// <param name="onLoad">On load.</param>
        public void GetEntity(string entityName, Action<GameObject> onLoad)
        {
            pool.GetPrefab(entityName, onLoad);
        }
        
        /// <summary>
        /// Creates and returns an asset previously loaded by its string name
        /// </summary>
        /// <param name="entityname">Entityname.</param>
        public GameObject Create(string entityname)
        {
            GameObject spawnedGo = pool.GetObject(entityname);
            BroadcastEvents(spawnedGo);
            return spawnedGo;
        }

        /// <summary>
        /// Allows the creation of specific game assets that have been previously provided by build as prefabs
        /// </summary>
        /// <param name="prefab">Prefab to be instantiated</param>
        public GameObject Create(GameObject prefab)
        {
            GameObject spawnedGo = pool.GetObject(prefab);
            BroadcastEvents(spawnedGo);
            return spawnedGo;
        }

        /// <summary>
        /// Allows the creation of specific game assets that have been previously provided by build as prefabs
        /// </summary>
        /// <param name="prefab">Prefab to be instantiated</param>
        public void Spawn(GameObject prefab, Action<GameObject> onLoad)
        {
            RegisterCallback(prefab.name,onLoad);
            pool.GetObject(prefab, OnSpawn);
        }
        
        public void SafeCreate(string entityName, Action<GameObject> onLoad)
        {
            RegisterCallback(entityName, onLoad);
            pool.GetObject(entityName, OnSpawn);
        }

        public void Release(GameObject spawned)
        {
            pool.ReleaseObject(spawned);
        }

        private void OnSpawn(GameObject spawnedGo)
        {
            BroadcastEvents(spawnedGo);
            CallCallback(spawnedGo);
        }

        /// <summary>
        /// Registers an user subscribe callback to be returned when its spawn process has finished
        /// </summary>
        /// <param name="name">Prefab name</param>
        /// <param name="callback">User to be subscribed in the callback list</param>
        private void RegisterCallback(string name,Action<GameObject> callback)
        {
            if (!spawnCallback.ContainsKey(name))
                spawnCallback.Add(name, new List<Action<GameObject>>());
                
            spawnCallback[name].Add(callback);
        }

        /// <summary>
        /// Calls an user subscribed callback after its spawn process has finished
        /// </summary>
        /// <param name="spawnedGo">Spawned game object to be provided through subscribed callback methods</param>
        private void CallCallback(GameObject spawnedGo)
        {
            string key = StringUtils.RemoveCloneSuffix(spawnedGo.name);
            List<Action<GameObject>> callbacks = spawnCallback[key];
            Action<GameObject> callback = callbacks[0];
            callbacks.RemoveAt(0);
            if (callbacks.Count == 0)
                spawnCallback.Remove(key);
            callback.Invoke(spawnedGo);
        }
        
    	/// <summary>
    	/// Nofifies external subscribers when new client instances appear either localy or remote
    	/// </summary>
    	/// <param name="spawnedGo">Spawned go.</param>
    	private void BroadcastEvents(GameObject spawnedGo)
        {
             if (spawnedGo.IsRuntimeNetObject() && OnNetGameObjectCreation != null)
                 OnNetGameObjectCreation(spawnedGo);
             if (spawnedGo.IsReplayObject() && OnReplayGameObjectSpawn != null)
                OnReplayGameObjectSpawn(spawnedGo);
             if (OnGameObjectCreation != null)
                 OnGameObjectCreation(spawnedGo);
        }

        #region Net

        /// <summary>
        /// Net message registration
        /// </summary>
        private void RegisterNetMessages()
        {
            netMessageService.RegisterServerMessageHandler(NetMessageType.SPAWN_REQUEST, SpawnRequest);
            netMessageService.RegisterServerMessageHandler(NetMessageType.DESTROY_REQUEST, NetDestroy);

            networkMessageId = netMessageService.RegisterClientMessageHandler<SpawnResponseNetMessage>(NetMessageType.SPAWN_RESPONSE, SpawnResponse);
        }

        /// <summary>
        /// Requests to spawn a new game object as net object.
        /// Net objects are not handled by this object pool service
        /// </summary>
        /// <param name="prefab">Prefab to be instantiated as net object</param>
        /// <param name="onNetSpawn">Subscriber linstening to net object instantiation process</param>
        public void NetCreate(GameObject prefab, Action<GameObject> onNetSpawn)
        {
            if (!netService.IsConnected() || !NetGameObjectUtils.IsNetGameObject(prefab)) //Local
            {
                Spawn(prefab, onNetSpawn);
            }
            else //Network
            {
                //Request specific asset spawning in network
                ++requestId;
                netSpawnCallback.Add(requestId, onNetSpawn);
                netMessageService.ClientSendMessageToServer(NetMessageType.SPAWN_REQUEST, new SpawnRequestNetMessage(requestId, prefab.name, prefab.GetComponent<NetworkIdentity>().assetId));
            }
        }

        private void SpawnRequest(NetworkMessage message)
        {
            //Find and register prefab if already loaded
            SpawnRequestNetMessage spawnRequest = message.ReadMessage<SpawnRequestNetMessage>();
            GameObject registeredGo = netService.GetRegisteredGameObject(spawnRequest.assetId);

            if (ObjectUtil.IsNotNull(registeredGo))
            {
                FinishSpawn(message.conn, registeredGo, spawnRequest.requestId);
            }
            else
            {
                bundleService.LoadAsset((spawnRequest.assetName).ToBundlePrefabString(), delegate (UnityEngine.Object go)
                {
                    FinishSpawn(message.conn, go as GameObject, spawnRequest.requestId);
                });
            }
        }
            
        private void FinishSpawn(NetworkConnection conn, GameObject registeredGo, int requestId)
        {
            GameObject go = container.InstantiatePrefab(registeredGo);
            NetworkServer.Spawn(go);
                
            //Assigns network ownership to the client
            NetworkIdentity id = go.GetComponent<NetworkIdentity>();
            id.AssignClientAuthority(conn);
                
            //Notify client the object has been spawned
            spawnedIdentities.Add(id);
            netMessageService.ServerSendMessageToClient(conn, NetMessageType.SPAWN_RESPONSE, new SpawnResponseNetMessage(requestId, id.netId));
        }

        private void SpawnResponse(BaseNetMessage message)
        {
            SpawnResponseNetMessage spawnResponse = message as SpawnResponseNetMessage;
            GameObject obj = ClientScene.FindLocalObject(spawnResponse.instanceId);

            container.InjectGameObject(obj);
               
            //Broadcast Unity service events when spawn process ended
            BroadcastEvents(obj);
            netSpawnCallback[spawnResponse.requestId].Invoke(obj);
            netSpawnCallback.Remove(spawnResponse.requestId);
        }

        #endregion
        #region IDestroyable

        public void Destroy(GameObject goToDestroy)
        {
            if (ObjectUtil.IsNull(goToDestroy)) return;
                
            NetworkIdentity netId = goToDestroy.GetComponent<NetworkIdentity>();
            if (ObjectUtil.IsNull(netId))
            {
                GameObject.Destroy(goToDestroy);
            }
            else
            {
                netMessageService.ClientSendMessageToServer(NetMessageType.DESTROY_REQUEST, new DestroyRequestNetMessage(netId));
            }
        }

        public void Destroy(GameObject goToDestroy, float time)
        {
            StartCoroutine(DestroyDelayed(goToDestroy, time));
        }

        IEnumerator DestroyDelayed(GameObject go, float time)
        {
            yield return new WaitForSeconds(time);
            Destroy(go);
        }

        private void NetDestroy(NetworkMessage netmsg)
        {
            DestroyRequestNetMessage msg = netmsg.ReadMessage<DestroyRequestNetMessage>();
            if (ObjectUtil.IsNotNull(msg.identity))
            {
                GameObject obj = NetworkServer.FindLocalObject(msg.identity.netId);
                if (ObjectUtil.IsNotNull(obj) && obj.GetComponent<NetworkIdentity>().clientAuthorityOwner == netmsg.conn)
                    NetworkServer.Destroy(obj);
            }
        }

        #endregion

        /// <summary>
        /// Destroy net game objects. Closes net connection.
        /// Must be called before base service destruction
        /// </summary>
        public void NetFinalize()
        {
            netMessageService.UnRegisterClientMessageHandler(networkMessageId);
            if (!netService.IsHost()) return;
            for (int i = 0; i < spawnedIdentities.Count; i++)
            {
                if (ObjectUtil.IsNull(spawnedIdentities[i]))
                    continue;
                NetworkServer.Destroy(spawnedIdentities[i].gameObject);
            }
            spawnedIdentities.Clear();
            spawnedIdentities = new List<NetworkIdentity>();
        }

        /// <summary>
        /// Inherited implementaion from ISceneService
        /// </summary>
        public void OnExerciseEndInScene()
        {
           
            IsServiceReady = false;
        }
    }
}
