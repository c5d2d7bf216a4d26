using UnityEngine;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Log;
using System;
using System.Linq;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Tries to replaceObjectsPool and EntityPool, providing an unique interface for external clients and letting the outside world to not care
    /// of background services and pools in exercise management.
    ///
    /// It is defined as a service using Zenject for better event-driven behaviour management
    /// </summary>
    public class EntityFactory : SMKBehaviour, IAbstractEntityFactory
    {
        #region Exceptions

        private TellaDor.Log.IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(EntityFactory).ToString();
        #endregion

        #region IEntityPooling implementation

        // Implements IService.ServiceName property
        public string ServiceName { get { return "IAbstractEntityFactory"; } }
        // Implements IService.IsServiceReady property
        public bool IsServiceReady { get; private set; }

        #endregion

        private IBundleService bundleService;

        //Cached GameObjects for each exercise context
        //key:   object name
        //value: object itself
        private Dictionary<string, GameObject> entitiesCache;

        //Cached GameObjects for each exercise context
        //key:   object name
        //value: List of callbacks to notify when this object is loaded
        private Dictionary<string, List<Action<GameObject>>> onLoadCallbacks;

        /// <summary>
        /// Exercis game object creation: When an exercise starts the EntityFactory uses this root transform
        /// as his parent container to add/remove exercise specific game objects
        /// </summary>
        private Transform entityFactoryRoot;

        //Scene DI injection
        private DiContainer container;

        /// <summary>
        /// For common OnDisable there will be the posibility of overritting it optionally by overridding SMKOnDisable to do not
        /// require calling Unity's base event
        /// </summary>
        public override void SMKOnDisable()
        {
        }

        /// <summary>
        /// Exercise Factory is instantiated from startup
        /// </summary>
        /// <param name="bundleService">Bundle service to load bundles from exercise context</param>
        /// <param name="container">Created in startup in order to track injections during runtime</param>
        public static EntityFactory Create(IBundleService bundleService, DiContainer container)
        {
            //Creates root entityFactory root transform
            Transform t = new GameObject("Entity Factory").transform;
            t.position = Vector3.zero;

            //Sets factory as child of service
            EntityFactory entityFactory = t.gameObject.AddComponent<EntityFactory>();
            // Must run right after AddComponent. The dictionaries are null until then, so nothing
            // may use the factory from Awake.
            entityFactory.Initialize(bundleService, container);

            return entityFactory;
        }

        private void Initialize(IBundleService bundleService, DiContainer container)
        {
            this.bundleService = bundleService;
            this.container = container;

            // One callback list per name lets concurrent requests share a single bundle load.
            onLoadCallbacks = new Dictionary<string, List<Action<GameObject>>>();

            //Sets the service as exercise factory root's parent (context)
            entityFactoryRoot = base.gameObject.transform;

            //New exercise => New context (entity instantation from empty)
            entitiesCache = new Dictionary<string, GameObject>();
        }

        /// <summary>
        /// Create an instance from a prefab already loaded in entitiesCache
        /// </summary>
        /// <param name="entityName">Exercise context specific</param>
        /// <returns>Entity instance</returns>
        public GameObject CreateInstance(string entityName)
        {
            // This does not load anything; the name must already be cached through GetAsset,
            // LoadAsset or the prefab overload, or an SMKException is thrown.
            if (entitiesCache.ContainsKey(entityName))
            {
                return container.InstantiatePrefab(entitiesCache[entityName]);
            }
            else
            {
                throw new SMKException(SMKExceptionId.GOT_NO_ENTITY_LOADER, SMKExceptionType.NOT_SUPPORTED, "Prefab " + entityName + " not found in Entities cache");
            }
            
        }

        /// <summary>
        /// The first prefab seen under a name is cached. A different prefab with the same name
        /// later still instantiates the cached one.
        /// </summary>
        public GameObject CreateInstance(GameObject prefab)
        {
            if (!entitiesCache.ContainsKey(prefab.name))
            {
                AddAssetToCache(prefab);
            }
            return container.InstantiatePrefab(entitiesCache[prefab.name]);
        }



        /// <summary>
        /// Gets a loaded object from its name. If it's not already loaded on the setup stage, then it corrects it in real time instead of failing
        /// </summary>
        /// <param name="assetName">Object  to be loaded and returned as callback in param onLoad</param>
        /// <param name="onLoad">Loaded object GameObject callback function</param>
        public void GetAsset(string assetName, Action<GameObject> onLoad)
        {
            // On a hit, onLoad runs before GetAsset returns; on a miss, it runs whenever the
            // bundle service calls back.
            if (entitiesCache.ContainsKey(assetName))
            {
                onLoad(entitiesCache[assetName]);
            }
            else
            {
                LoadAsset(assetName, onLoad);
            }
        }


        /// <summary>
        /// Loads GameObject asset bundle named as param entityName
        /// </summary>
        /// <param name="entityName">GameObject (prefab) to load</param>
        /// <param name="onLoad">Loaded entity callback function</param>
        public void LoadAsset(string entityName, Action<GameObject> onLoad)
        {
            // Only the first request for a name starts a bundle load. Later requests, duplicates
            // included, queue on the same list and are each called once the asset arrives.
            if (onLoadCallbacks.ContainsKey(entityName))
            {
                onLoadCallbacks[entityName].Add(onLoad);
            }
            else
            {
                onLoadCallbacks.Add(entityName, new List<Action<GameObject>>());
                onLoadCallbacks[entityName].Add(onLoad);
                // Callbacks are matched later by asset.name, so the loaded asset's name must equal
                // entityName. Otherwise the queue for this name is never flushed and no new load
                // is started for it.
                bundleService.LoadAsset(entityName.ToBundlePrefabString(), OnAssetLoaded);
            }
        }

        /// <summary>
        /// Dummy connection of entity pool with this entity factory
        /// </summary>
        /// <param name="asset">Loaded asset callback function name</param>
        private void OnAssetLoaded(UnityEngine.Object asset)
        {
            // The asset is cached before the callbacks run, so a callback calling
            // CreateInstance(name) finds it.
            AddAssetToCache(asset);
            if (onLoadCallbacks.ContainsKey(asset.name))
            {
                foreach (Action<GameObject> c in onLoadCallbacks[asset.name])
                {
                    c((GameObject)asset);
                }
                // The entry is removed after all callbacks have run, so a later LoadAsset for this
                // name starts a fresh load.
                onLoadCallbacks.Remove(asset.name);
            }
        }
        /// <summary>
        /// Concrete method needed to the IEntityPooling implementation
        /// </summary>
        /// <returns><c>true</c>, if loaded was ised, <c>false</c> otherwise.</returns>
        /// <param name="entityName">Entity name.</param>
        public bool IsLoaded(string entityName)
        {
            // This has a side effect: on a miss it starts a load with a no-op callback and still
            // returns false for this call. Repeated calls while loading only add more no-op
            // callbacks.
            bool isLoaded = entitiesCache.ContainsKey(entityName);
            if (!isLoaded)
                LoadAsset(entityName, o => { });
            return isLoaded;
        }
        /// <summary>
        /// Adds an asset to cache unless it is already contained
        /// </summary>
        /// <param name="obj"></param>
        private void AddAssetToCache(UnityEngine.Object obj)
        {
            GameObject go = obj as GameObject;
            // Only the first object per name is stored; an existing entry is never replaced.
            if (ObjectUtil.IsNotNull(go) && ObjectUtil.IsNotNull(entitiesCache) && !entitiesCache.ContainsKey(go.name))
            {
                entitiesCache.Add(go.name, go);
            }
            else
            {
                PrintAssetAlreadyInCache(go.name, go);
            }
        }


        /// <summary>
        /// Prints the asset already in cache.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="go">Go.</param>
        void PrintAssetAlreadyInCache(string key,GameObject go)
        {
            GameObject inCache = entitiesCache[key];
            string warningMessage = String.Format("{0} is already in the EntityFactory Cache with {1} value. {2} was intendeed to add. Please check in Exercise Entity Definition", key, inCache, go.ToString());
            // Passing the cached object as context lets the Unity console select it.
            Debug.LogWarning(warningMessage, inCache);
            logger.LogWarning(logTag, warningMessage);
        
        }

        /// <summary>
        /// Returns the files loaded in the cache
        /// </summary>
        /// <returns>List of loaded files</returns>
		public List<string> GetCache()
		{
			// This returns a copy of the keys; changing the list does not touch the cache.
			return entitiesCache.Keys.ToList ();
		}
    }
}
