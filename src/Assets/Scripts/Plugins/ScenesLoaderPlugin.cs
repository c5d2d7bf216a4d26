/*
 * Loads the exercise's scenery scenes additively, one at a time, and reports initialization after
 * the last one. PrepareScenes builds a queue holding the main scenery alias, then its localized
 * scenes without occlusion or lighting scenes, then the first lighting scene. LoadScene dequeues
 * one name and subscribes to the scenery service's loaded event. The handler unsubscribes, waits
 * through DoDelay, then either loads the next scene or finishes with a garbage collection and an
 * unused-asset unload. Dispose unloads the scenery and its bundles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.TerrainLoader;
using TellaDor.TrainingManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class ScenesLoaderPlugin : BaseOrchestratorPlugin, IScenesLoaderPlugin
    {
        /// <summary>
        /// Both suffixes are matched case-insensitively anywhere in the scene name, not only at its
        /// end.
        /// </summary>
        private const string LightingSufix = "_lighting";
        private const string OcclusionSufix = "_oc";

        [Inject]
        private IGlobalSceneryService _globalSceneryService;
        [Inject]
        private IBundleService bundleService;
        [Inject]
        private IContextService contextService;
        [Inject]
        private IExerciseConfigurationPlugin exercisePlugin;
        Queue<string> sceneriesToLoad = new Queue<string>();
        private string sceneToLoad;

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            bundleService.InitBundlesForScene();
            PrepareScenes();
            LoadScene();
        }

        public override void Dispose()
        {
            UnloadScenery();
            bundleService.UnloadBundles();
            Disposed();
        }

        void PrepareScenes()
        {
            string iSceneAlias = GetScenery();
            sceneriesToLoad = new Queue<string>();
            sceneriesToLoad.Enqueue(iSceneAlias);
            List<string> iScenes = bundleService.GetLocalizatedScenes(iSceneAlias, _globalSceneryService.LoadSceneFrom).ToList();
            foreach (string iScene in iScenes)
            {
                if (iScene.ToLowerInvariant().Contains(OcclusionSufix) || iScene.ToLowerInvariant().Contains(LightingSufix))
                {
                   
                }
                else
                    sceneriesToLoad.Enqueue(iScene);
            }

            // Only the first lighting scene is queued, and it is queued last. For example, alias
            // "x" with localized scenes "a", "a_lighting" and "a_oc" gives the queue x, a,
            // a_lighting.
            if (iScenes.Any(scn => scn.ToLowerInvariant().Contains(LightingSufix)))
                sceneriesToLoad.Enqueue(iScenes.First(scn => scn.ToLowerInvariant().Contains(LightingSufix)));
        }

        private void LoadScene()
        {
            // PrepareScenes always queues the alias, so the first call here always has a scene to
            // load.
            if (sceneriesToLoad.Count > 0)
            {
                // The handler is attached for each scene and removed when that scene reports
                // loaded, so one load event advances the queue by one scene.
                _globalSceneryService.OnSceneryLoaded += OnSceneLoaded;
                sceneToLoad = sceneriesToLoad.Dequeue();
                PrintProgress(sceneToLoad);
                _globalSceneryService.LoadSceneAdditive(sceneToLoad);
            }
        }

        void OnSceneLoaded(string scenery)
        {
            _globalSceneryService.OnSceneryLoaded -= OnSceneLoaded;
            DoDelay("Last Loaded: " + sceneToLoad, LoadNextScene);
        }

        private void LoadNextScene()
        {
            if (sceneriesToLoad.Any())
                LoadScene();
            else
                FinishLoad();
        }


        void FinishLoad()
        {
            sceneriesToLoad.Clear();
            GC.Collect();
            Resources.UnloadUnusedAssets();
            Initialized();
        }

        private void UnloadScenery()
        { 
            string iAlias = GetScenery();
            // Unloads the main scenery by name. It then unloads only those localized bundle scenes
            // that are currently loaded, and releases the bundle of each.
            SceneManager.UnloadScene(iAlias);
            bundleService.UnloadSceneBundle(iAlias);
            foreach (string var in bundleService.GetLocalizatedScenes(iAlias, LoadFromSource.Bundle))
            {
                if (!SceneManager.GetSceneByName(var).isLoaded)
                    continue;
                SceneManager.UnloadScene(var);
                bundleService.UnloadSceneBundle(var);
            }
        }

        string GetScenery()
        {
            string iScene;
            // The SCENARIO exercise parameter takes precedence. Without it, the template's scenery
            // is used when a configuration exists; with neither, the result is null.
            if (!exercisePlugin.ExerciseParams.TryGetValue("SCENARIO", out iScene)
                && ObjectUtil.IsNotNull(exercisePlugin.ExerciseConfiguration))
                iScene = exercisePlugin.ExerciseConfiguration.ExerciseTemplate.Scenery;
            return iScene;
        }
    }
}
