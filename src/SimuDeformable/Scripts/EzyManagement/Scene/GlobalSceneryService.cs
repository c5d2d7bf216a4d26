/*
 * Loads scenes either through the bundle service or directly through Zenject's scene loader,
 * chosen by loadSceneFrom, and announces completion with OnSceneryLoaded. Bundle loads run in two
 * steps: the bundle service reports status to LoadBundleStatusCallBack, which then starts the same
 * coroutine used for direct loads. The isAdditive field carries the requested mode across that
 * asynchronous gap. A finished load and an empty additive request both end in FireOnSceneryLoaded,
 * which refreshes the scenery data before raising the event.
 */
using System;
using Zenject;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TellaDor.Log;

namespace TellaDor.Services
{
    public class GlobalSceneryService : MonoBehaviour, IGlobalSceneryService
    {
        [Inject]
        private IBundleService _bundleService;
        [Inject]
        private DiContainer _container;

        [Inject]
        private ZenjectSceneLoader _zenjectSceneLoader;

        /// <summary>
        /// Set by each LoadScene or LoadSceneAdditive call and read only when the bundle callback
        /// fires, so it reflects the most recent request rather than the one whose bundle just
        /// finished.
        /// </summary>
        private bool isAdditive = false;

        [SerializeField]
        public LoadFromSource loadSceneFrom = LoadFromSource.Bundle;

        public LoadFromSource LoadSceneFrom { get => loadSceneFrom; }

        public event SceneryLoaded OnSceneryLoaded;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;


        [SerializeField]
        private SceneryDataManager sceneryDataManager;

        /// <summary>
        /// Returns the value assigned through the setter when there is one; otherwise it falls back
        /// to sceneryDataManager.Current. Assigning null restores the fallback.
        /// </summary>
        public SceneryData SceneryData
        {
            get
            {
                if (_sceneryData != null) return _sceneryData;
                else
                    return sceneryDataManager.Current;
            }
            set
            {
                _sceneryData = value;
            }
        }
        private SceneryData _sceneryData;

        private readonly TellaDor.Log.IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private const string LOG_TAG = "Scenery Service";

        public void GlobalInitialization()
        {
        }

        public string ServiceName { get { return this.GetType().ToString(); } }

        private bool _IsServiceReady;
        public bool IsServiceReady { get { return _IsServiceReady; } private set { _IsServiceReady = value; } }

        public void LoadScene(string sceneName)
        {
            isAdditive = false;
            if (loadSceneFrom == LoadFromSource.Bundle)
            {
                _bundleService.LoadScene(sceneName, LoadBundleStatusCallBack);
            }
            else
            {
                StartCoroutine(LoadSceneCoroutine(sceneName, LoadSceneMode.Single));
            }
        }

        public void LoadSceneAdditive(string sceneName)
        {
            // An empty name is not loaded, but FireOnSceneryLoaded still runs, so listeners get
            // the event and the scenery data is refreshed as if a load had finished.
            if (string.IsNullOrEmpty(sceneName))
            {
                logger.LogError(LOG_TAG, "Scene name is empty or null loading scene additive");
                FireOnSceneryLoaded();
                return;
            }

            isAdditive = true;
            if (loadSceneFrom == LoadFromSource.Bundle)
            {
                _bundleService.LoadSceneAdditive(sceneName, LoadBundleStatusCallBack);
            }
            else
            {

                StartCoroutine(LoadSceneCoroutine(sceneName, LoadSceneMode.Additive));
            }
        }

        /// <summary>
        /// Only FINISHED goes on to the actual scene load; every other status is dropped without
        /// raising OnSceneryLoaded.
        /// </summary>
        private void LoadBundleStatusCallBack(string sceneName, BundleLoadStatus status)
        {
            switch (status)
            {
                case BundleLoadStatus.FINISHED:
                    if (isAdditive)
                    {
                        StartCoroutine(LoadSceneCoroutine(sceneName, LoadSceneMode.Additive));
                    }
                    else
                    {
                        StartCoroutine(LoadSceneCoroutine(sceneName, LoadSceneMode.Single));
                    }

                    break;
                default:
                    break;

            }
        }

        private void LoadCallback(Scene scn)
        {
            if (scn.isLoaded)
            {
                FireOnSceneryLoaded();
            }
        }

        private IEnumerator LoadSceneCoroutine(string sceneName, LoadSceneMode loadSceneMode)
        {
            AsyncOperation ao = _zenjectSceneLoader.LoadSceneAsync(sceneName, loadSceneMode);

            // Polls once per frame, at end of frame, until the async load completes; the event
            // fires only after that.
            while (!ao.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            FireOnSceneryLoaded();
        }

        private void FireOnSceneryLoaded()
        {
            // The scenery data is looked up again before handlers run; the event argument is
            // always the literal "last".
            sceneryDataManager.FindSceneryData();
            if (OnSceneryLoaded != null)
            {
                OnSceneryLoaded("last");
            }
        }
    }
}
