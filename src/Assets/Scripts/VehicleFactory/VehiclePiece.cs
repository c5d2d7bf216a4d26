/*
 * Describes one serializable vehicle part that comes either from an inline prefab or from a named
 * bundle asset, and is spawned through an IGameObjectCreationService. SetSpawnServiceAndLoad must
 * be called first: it stores the service and the callback, then loads. The callback fires through
 * FireOnLoad once the source is ready: immediately for None and for plain prefabs, and otherwise
 * after GetEntity or NetCreate report back. Networked sources are spawned once and cached, while
 * other sources are passed to Create on each Get call; Dispose destroys the cached objects.
 */
using System;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleFactory
{
	[Serializable]
	public class VehiclePiece
	{
		public enum InstantiateFrom
		{
			Prefab,
			Bundle,
			None
		}
		/// <summary>
		/// Taken from LogManager when the piece is constructed.
		/// </summary>
		protected IExtendedLogger logger = LogManager.Instance.GetLogger();
		readonly string logTag = "Vehicle Factory";

		public GameObject prefab;
		public string assetNameInBundle;
		/// <summary>
		/// None skips loading and reports the piece as loaded at once.
		/// </summary>
		public InstantiateFrom instantiateFrom = InstantiateFrom.None;

		IGameObjectCreationService gameObjectCreationService;
		/// <summary>
		/// The source object handed back by GetEntity; for networked sources, the field below holds
		/// the spawned instance.
		/// </summary>
		GameObject prefabCachedFromBundle;
		GameObject gameObjectCachedFromNet;
		bool isLoaded;
		Action<VehiclePiece> onLoadCallback;

		public void SetSpawnServiceAndLoad(IGameObjectCreationService gameObjectCreationService, Action<VehiclePiece> onLoadCallback)
		{
			// Reset so that IsLoaded reads false until this load completes.
			isLoaded = false;
			this.gameObjectCreationService = gameObjectCreationService;
			this.onLoadCallback = onLoadCallback;
			if (instantiateFrom.Equals(InstantiateFrom.None))
				FireOnLoad();
			else
				Load();
		}

		public T Get<T>()
		{
			var go = GetSpawnedPiece();
			// A GameObject request returns the spawned object itself. Other types are looked up as
			// components on it, and a missing component is logged and returns default.
			if (typeof(T) == typeof(GameObject))
				return (T) (object) go;

			var result = go.GetComponent<T>();
			if (result != null)
			{
				return result;
			}
			var message = "Component " + typeof(T) + " Not Found In Piece " + go.name;
			logger.LogException(new SMKException(24,
													 1,
													 message));

			logger.LogError(logTag, message);
			return default(T);
		}

		public void Dispose()
		{
			if (ObjectUtil.IsNotNull(prefabCachedFromBundle))
			{
				gameObjectCreationService.Destroy(prefabCachedFromBundle);
				prefabCachedFromBundle = null;
			}

			if (ObjectUtil.IsNotNull(gameObjectCachedFromNet))
			{
				gameObjectCreationService.Destroy(gameObjectCachedFromNet);
				gameObjectCachedFromNet = null;
			}
		}
		#region Private Method

		GameObject GetSpawnedPiece()
		{
			// Any mode other than Prefab, including None, goes through the bundle cache.
			GameObject piece = (instantiateFrom == InstantiateFrom.Prefab) ? prefab : GetFromBundle();
			// Networked pieces return the one instance spawned during loading instead of creating
			// a new one.
			if (NetGameObjectUtils.IsNetGameObject(piece))
				return gameObjectCachedFromNet;
			return gameObjectCreationService.Create(piece);
		}

		GameObject GetFromBundle()
		{
			// Loads on demand; the cache is returned as it stands when Load returns.
			if (ObjectUtil.IsNull(prefabCachedFromBundle))
			{
				Load();
			}
			return prefabCachedFromBundle;
		}

		void Load()
		{
			if (instantiateFrom == InstantiateFrom.Prefab)
			{
				// A missing prefab throws after logging, so the load callback never fires.
				if (prefab == null)
				{
					var message = "Trying to load a null or emtpy Prefab Piece. Please check the piece collection";
					var exception = new SMKException(34,
																														3,
																														message);
					logger.LogException(exception);
					logger.LogError(logTag, message);
					throw exception;
				}

				if (NetGameObjectUtils.IsNetGameObject(prefab))
				{
					CacheNetObject(prefab);
				}
				else
					FireOnLoad();
			}
			else
			{
				// An empty asset name only logs an error; no callback fires and IsLoaded stays
				// false.
				if (assetNameInBundle == string.Empty)
				{
					Debug.LogError("ERROR: Nombre Vacio");
				}
				else
					gameObjectCreationService.GetEntity(assetNameInBundle, OnLoadFromBundle);
			}
		}

		void OnLoadFromBundle(GameObject go)
		{
			if (!NetGameObjectUtils.IsNetGameObject(go))
			{
				CacheBundleObject(go);
			}
			else
			{
				CacheNetObject(go);
			}
		}


		void CacheBundleObject(GameObject go)
		{
			prefabCachedFromBundle = go;
			FireOnLoad();
		}

		void CacheNetObject(GameObject go)
		{
			// Keeping the bundle source lets GetFromBundle skip reloading and lets Dispose destroy
			// it.
			if (instantiateFrom == InstantiateFrom.Bundle)
				prefabCachedFromBundle = go;
			gameObjectCreationService.NetCreate(go, OnNetSpawn);
		}

		void OnNetSpawn(GameObject netGo)
		{
			gameObjectCachedFromNet = netGo;
			FireOnLoad();
		}

		void FireOnLoad()
		{
			isLoaded = true;
			if(ObjectUtil.IsNotNull(onLoadCallback))
				onLoadCallback(this);
		}

		public bool IsLoaded()
		{
			return isLoaded;
		}
		#endregion
	}
}
