using TellaDor.Exceptions;
using TellaDor.Log;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Entity pool polling mecanism that creates in real time new prefab instances that are needed, unloading unused ones.
    /// </summary>
    public class EntityPool : IAbstractEntityPool<GameObject> {

        //Exceptions
    	protected TellaDor.Log.IExtendedLogger logger = LogManager.Instance.GetLogger ();

    	private EntityFactory entityFactory;
    	private GameObjectPool gameObjectPool;

        //Object callbacks dictionary: Key = gameobject name, value = callback list
        private Dictionary<string, List<Action<GameObject>>> onLoadCallbacks;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityPool"/> class.
        /// </summary>
        public EntityPool(IBundleService bundleService, DiContainer container)
    	{
            // Each pool creates its own factory GameObject, so the prefab cache is per pool.
            entityFactory = EntityFactory.Create(bundleService,container);
    		gameObjectPool = GameObjectPool.Create ();
      
            onLoadCallbacks = new Dictionary<string, List<Action<GameObject>>>();
    	}

    	/// <summary>
    	/// Determines whether this instance has a GameObject with the specified entityName.
    	/// </summary>
    	/// <returns><c>true</c> if this instance has a GameObject with the specified entityName; otherwise, <c>false</c>.</returns>
    	/// <param name="entityName">Entity name.</param>
    	public bool HasObject (string entityName)
    	{
    		// Short-circuits: when an instance is available, IsLoaded and its load side effect are
    		// not reached.
    		return gameObjectPool.IsAnyAvaliable (entityName) || entityFactory.IsLoaded (entityName);
    	}

    	/// <summary>
    	/// Loads the entity.
    	/// </summary>
    	/// <param name="entityName">Entity name.</param>
    	public void LoadEntity (string entityName, Action<GameObject> onLoad)
    	{
    		entityFactory.LoadAsset (entityName, onLoad);
    	}

    	/// <summary>
    	/// Gets a loaded object
    	/// </summary>
    	/// <returns>The object.</returns>
    	/// <param name="name">entity Name tag on previously loaded exercise bundles</param>
    	public GameObject GetObject(string name)
    	{
            //Adds a new instance if an object instance has not been created
            if (!gameObjectPool.IsAnyAvaliable (name))
            {
                // The name must already be cached in the factory, or CreateInstance throws. The
                // new instance is taken straight back out by Get.
                gameObjectPool.Add (name, entityFactory.CreateInstance(name));
    		}
    		return gameObjectPool.Get (name);
    	}

    	public GameObject GetObject(UnityEngine.GameObject prefab)
    	{
          
            if (!gameObjectPool.IsAnyAvaliable(prefab.name))
            {
                gameObjectPool.Add(prefab.name, entityFactory.CreateInstance(prefab));
            }
            return gameObjectPool.Get(prefab.name);
    	}

    	public void Destroy ()
    	{
            // Pending callbacks are dropped here; loads still in flight are not cancelled.
            onLoadCallbacks.Clear();
    		gameObjectPool.Destroy ();
    	}

        public void GetObject(string name, Action<GameObject> onLoad)
        {
            // When HasObject is false it has already started a factory load. The LoadAsset below
            // joins that same pending load.
            if(HasObject(name))
                onLoad(GetObject(name));
            else {
                if(!onLoadCallbacks.ContainsKey(name))
                    onLoadCallbacks.Add(name, new List<Action<GameObject>>());
                onLoadCallbacks[name].Add(onLoad);
                entityFactory.LoadAsset(name,OnObjectLoadedInFactory);
            }
        }
        
    	public void GetObject(GameObject prefab, Action<GameObject> onLoad)
    	{
    		// The prefab path is synchronous; onLoad runs before this returns.
    		onLoad (GetObject (prefab));
    	}

        public void GetPrefab(string name, Action<GameObject> onLoad)
        {
            entityFactory.GetAsset(name, onLoad);
        }

        private void OnObjectLoadedInFactory(GameObject obj)
        {
            gameObjectPool.Add(obj.name, obj);
            for (int i = 0; i < onLoadCallbacks[obj.name].Count; i++)
            {
                // Each queued callback gets its own GetObject call, so N waiting callers take N
                // objects.
                onLoadCallbacks[obj.name][i](GetObject(obj.name));
            }
            // The list is cleared, not removed. A pending GetObject adds one
            // OnObjectLoadedInFactory per call, so the later invocations for one load loop over an
            // empty list.
            onLoadCallbacks[obj.name].Clear();
        }
        
        public void ReleaseObject(GameObject obj)
        {
            gameObjectPool.Release(obj);
        }
    }
}
