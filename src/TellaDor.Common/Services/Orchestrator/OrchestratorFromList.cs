/*
 * Brings up a scene's services by initializing injected plugins one at a time, in the order of a
 * configured list of interface types, and later disposes them in reverse order. Each plugin's
 * completion event drives the next step, and the shared currentPlugin cursor counts up during
 * initialization and back down during disposal. When every plugin is ready, registered scene
 * subscribers run and then Ready and OnLoadComplete fire. Finalization first runs subscribers and
 * the services plugin, then disposes the plugins and clears state. A plugin error stops the chain
 * and is reported through the logger, the error handler, the HUD and OnLoadFailed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Log;
using TellaDor.Services.Modes;
using TellaDor.Services.Orchestrator.Plugins;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class OrchestratorFromList : MonoBehaviour, IOrchestrator
    {
        protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();

        private readonly string logTag = "OrchestratorFromList";

        [Inject]
        private INetworkService netService;

        [Inject]
        private IGUIService guiService;

        [Inject]
        private IErrorHandler errorHandler;

        [Inject]
        private List<IOrchestratorPlugin> plugins = null;

        [Inject(Id = "pluginConfiguration")]
        private List<Type> pluginConfiguration = null;

        [Inject]
        private IServicesLoaderPlugin servicesPlugin;

        /// <summary>
        /// Closed before Init and again after disposal, Initializing while the plugin chain runs,
        /// and Initialized once every plugin reports ready.
        /// </summary>
        private enum Status
        {
            Closed,
            Initializing,
            Initialized
        }

        /// <summary>
        /// A single HUD message is passed to every plugin's Initialize call and is overwritten with
        /// the error text in OnError.
        /// </summary>
        IHUDMessage progressMessage = new InterludeMessageData(string.Empty);
        
        private Dictionary<Type, IOrchestratorPlugin> pluginsMap = new Dictionary<Type, IOrchestratorPlugin>();

        private Status orchestratorStatus = Status.Closed;

        /// <summary>
        /// Cursor into pluginConfiguration: after N plugins initialize it equals N, and disposal
        /// counts it back down to 0.
        /// </summary>
        private int currentPlugin = 0;

        private List<IInitializeInScene> initializeInSceneList = new List<IInitializeInScene>();

        private List<IFinalizeInExercise> finalizeInExerciseList = new List<IFinalizeInExercise>();

        private List<IFinalizeInScene> finalizeInSceneList = new List<IFinalizeInScene>();

        private Action onFinalizedCallback = null;

        private void DisposeNet()
        {
            netService.Connection = null;
        }

        public event Action<IOrchestrator> Ready;
        public event LoadProgress OnLoadProgress;
        public event LoadComplete OnLoadComplete;
        public event LoadFailed OnLoadFailed;
        public bool OrchestratorReady { get; private set; }

        /// <summary>
        /// Returns before the plugins are ready; completion arrives later through the plugin
        /// events.
        /// </summary>
        public void Init()
        {
            orchestratorStatus = Status.Initializing;

            PluginsToMap();
            InitializeNextPlugin();
        }

        /// <summary>
        /// Maps each configured interface to the first plugin, in injection order, that implements
        /// it; later plugins implementing the same interface are ignored. For example, if plugins A
        /// and B both implement a configured IFoo, IFoo maps to A.
        /// </summary>
        private void PluginsToMap()
        {
            foreach (IOrchestratorPlugin plugin in plugins)
            {
                List<Type> interfaces = plugin.GetType().GetInterfaces().ToList();
                foreach (Type iServiceType in interfaces)
                {
                    if (pluginConfiguration.Contains(iServiceType) && !pluginsMap.ContainsKey(iServiceType))
                    {
                        logger.Log("Map [" + iServiceType + "] -> [" + plugin + "]");
                        pluginsMap.Add(iServiceType, plugin);
                    }
                }
            }
        }

        void InitializeNextPlugin()
        {
            IOrchestratorPlugin plugin;

            // The post-increment reads the current entry and advances the cursor, so the not-found
            // branch reads the same entry back at currentPlugin - 1. Indexing requires
            // currentPlugin to be below the list count.
            var found = pluginsMap.TryGetValue(pluginConfiguration[currentPlugin++], out plugin);
            if (found)
            {
                // Handlers are attached before Initialize so that a plugin completing
                // synchronously still reaches OnPluginInitialized.
                plugin.OnPluginInitialized += OnPluginInitialized;
                plugin.OnPluginError += OnError;

                plugin.Initialize(progressMessage);                
            }
            else
            {
                string reason = string.Format("Plugin [{0}] not found", pluginConfiguration[currentPlugin - 1]);
                // Reporting the error ends the chain: no further plugin is initialized and
                // OnLoadComplete does not fire.
                OnError((int)OrchestratorGroupError.Plugin, (int)OrchestratorError.PluginNotFound, reason);
            }
        }

        private void OnPluginInitialized(IOrchestratorPlugin plugin)
        {
            // Detaching here keeps later events from this plugin from re-entering the chain.
            plugin.OnPluginInitialized -= OnPluginInitialized;
            plugin.OnPluginError -= OnError;

            // With three configured types, currentPlugin is 3 after the third plugin completes,
            // which equals Count, so completion runs instead of another plugin.
            if (currentPlugin < pluginConfiguration.Count) InitializeNextPlugin();
            else OnServicesInitialized();
        }

        private void OnServicesInitialized()
        {
            // Scene subscribers run before OrchestratorReady becomes true and before Ready and
            // OnLoadComplete fire.
            InitializeInSceneCallback();

            OrchestratorReady = true;
            orchestratorStatus = Status.Initialized;

            if (Ready != null) Ready(this);
            if (OnLoadComplete != null) OnLoadComplete();
        }

        /// <summary>
        /// Nothing is unwound or retried here; the cursor stays one past the failing entry.
        /// </summary>
        void OnError(int groupCode, int errorCode, string reason)
        {
            logger.LogError(logTag, reason);
            errorHandler.RaiseError(groupCode, errorCode, reason);
            
            progressMessage.message = reason;
            guiService.ShowMessage(progressMessage);
            
            if (OnLoadFailed != null) OnLoadFailed(groupCode, errorCode, reason);
        }

        void LoadProgress(string info, float percentage)
        {
            if (ObjectUtil.IsNotNull(OnLoadProgress))
                OnLoadProgress(info, percentage);                        
        }

        public void InvokeEndExercise()
        {
            // The services plugin finalizes before the exercise subscribers are notified.
            servicesPlugin.FinalizeInExercixe();
            FinalizeInExerciseCallback();
        }

        public void InvokeFinalizeInScene(Action onFinalized)
        {
            // Stored because disposal finishes through plugin events; it is invoked in
            // OnPluginsDisposed once the last plugin reports disposed.
            onFinalizedCallback = onFinalized;

            // Scene subscribers are notified before the services plugin finalizes and before any
            // plugin is disposed.
            FinalizeInSceneCallback();
            servicesPlugin.FinalizeInScene();

            DisposeNextPlugin();
        }

        void DisposeNextPlugin()
        {
            IOrchestratorPlugin plugin;

            // The pre-decrement steps back to the most recently initialized entry: after three
            // plugins have initialized, the cursor goes from 3 to 2, so disposal runs indices 2, 1
            // and then 0.
            var found = pluginsMap.TryGetValue(pluginConfiguration[--currentPlugin], out plugin);
            if (found)
            {
                plugin.OnPluginDisposed += OnPluginFinalized;
                plugin.OnPluginError += OnError;

                plugin.Dispose();

                // El GC no es determinístico
                GC.Collect();
            }
            else
            {
                string reason = string.Format("Plugin [{0}] not found", pluginConfiguration[currentPlugin]);
                OnError((int)OrchestratorGroupError.Plugin, (int)OrchestratorError.PluginNotFound, reason);
            }
        }

        private void OnPluginFinalized(IOrchestratorPlugin plugin)
        {
            plugin.OnPluginDisposed -= OnPluginFinalized;
            plugin.OnPluginError -= OnError;

            // A cursor of 0 means index 0 was just disposed, so final cleanup runs.
            if (currentPlugin > 0) DisposeNextPlugin();
            else OnPluginsDisposed();
        }

        private void OnPluginsDisposed()
        {
            // Cleanup runs before the callback, so the callback sees the orchestrator already
            // Closed.
            DestroyOrchestrator();

            if (ObjectUtil.IsNotNull(onFinalizedCallback))
                onFinalizedCallback();

            // Cleared so the same callback is not invoked by a later finalization.
            onFinalizedCallback = null;

            GC.Collect();
        }

        private void DestroyOrchestrator()
        {
            DisposeNet();

            logger.Log(logTag, String.Format("Dispose Scene Orchestrator [{0}]", GetHashCode()));

            pluginsMap.Clear();
            pluginsMap = null;

            plugins.Clear();
            plugins = null;

            // Setting Closed here keeps OnDestroy from running finalization a second time.
            orchestratorStatus = Status.Closed;
        }

        void OnDestroy()
        {
            // Destroying the object while it is Initializing or Initialized runs the full
            // finalization with no completion callback.
            if (orchestratorStatus != Status.Closed)
                InvokeFinalizeInScene(null);
        }

#region IOrchestrator
        /// <summary>
        /// The subscriber lists keep insertion order and do not check for duplicates, so a
        /// subscriber added twice is called twice; nothing here removes entries.
        /// </summary>
        public void SubscribeInitializeInScene(IInitializeInScene initializeInScene)
        {
            initializeInSceneList.Add(initializeInScene);
        }

        public void SubscribeFinalizeInExercise(IFinalizeInExercise finalizeInExercise)
        {
            finalizeInExerciseList.Add(finalizeInExercise);
        }

        public void SubscribeFinalizeInScene(IFinalizeInScene finalizeInScene)
        {
            finalizeInSceneList.Add(finalizeInScene);
        }

        void InitializeInSceneCallback()
        {
            for (int i = 0; i < initializeInSceneList.Count; ++i)
            {
                initializeInSceneList[i].InitializeInScene();
            }
        }

        void FinalizeInExerciseCallback()
        {
            for (int i = 0; i < finalizeInExerciseList.Count; ++i)
            {
                finalizeInExerciseList[i].FinalizeInExercise();
            }
        }

        void FinalizeInSceneCallback()
        {
            for (int i = 0; i < finalizeInSceneList.Count; ++i)
            {
                finalizeInSceneList[i].FinalizeInScene();
            }
        }
#endregion
    }
}
