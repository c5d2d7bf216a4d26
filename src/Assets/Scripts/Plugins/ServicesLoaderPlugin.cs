/*
 * Starts scene services one at a time, in the order given by the injected initializationOrder
 * list. Each service is mapped under every one of its interfaces that appears in that list.
 * InitNextService advances an index, subscribes to the service's ready and failed events, and
 * starts the service with the exercise configuration. After a ready event and a DoDelay wait, the
 * next service starts until the order ends. A failure event, or an ordered type with no mapped
 * service, reports the plugin as failed. The finalize methods walk the order backwards.
 */
using System;
using System.Collections.Generic;
using Core.LoggerHelpers;
using TellaDor.HUD;
using TellaDor.Log;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class ServicesLoaderPlugin : BaseOrchestratorPlugin, IServicesLoaderPlugin
    {
        private const string LOG_CAT = "JALTALORServicesLoader";
        private Dictionary<Type, ISceneService> servicesMap = new Dictionary<Type, ISceneService>();

        [Inject] private List<ISceneService> sceneServices;
        [Inject] private IExerciseConfigurationPlugin configurationPlugin;
        /// <summary>
        /// This list decides which interfaces get mapped and fixes the start order. Finalization
        /// walks it in reverse.
        /// </summary>
        [Inject(Id = "initializationOrder")] private List<Type> initializationOrder;
        /// <summary>
        /// Starts at -1 so that the pre-increment in InitNextService reads element 0 first.
        /// </summary>
        private int currentLoadingServiceIndex = -1;
        private IExtendedLogger logger = LogManager.Instance.GetLogger();

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            LoadServicesMap(sceneServices);
            InitNextService();
        }

        private void LoadServicesMap(List<ISceneService> sceneServices)
        {
            foreach (ISceneService sceneServ in sceneServices)
            {
                Type[] ifaceService = sceneServ.GetType().GetInterfaces();
                foreach (Type iface in ifaceService)
                {
                    // Interfaces missing from the order are ignored, and a repeated interface
                    // keeps the first service found. For example, if two services implement the
                    // same ordered interface, it stays bound to the earlier one in sceneServices.
                    if (!initializationOrder.Contains(iface) || servicesMap.ContainsKey(iface))
                    {
                        continue;
                    }
                    this.Log("Map [" + iface.ToString() + "] -> [" + sceneServ.ToString() + "]");
                    servicesMap.Add(iface, sceneServ);
                }
            }
        }

        private void InitNextService()
        {
            // An ordered type with no mapped service stops the whole sequence with a failure
            // instead of being skipped.
            if (servicesMap.TryGetValue(initializationOrder[++currentLoadingServiceIndex], out ISceneService service))
            {
                PrintProgress(service.GetType().ToString());
                service.OnServiceReady += OnServiceReady;
                service.OnServiceFailed += OnServiceFailed;
                service.InitializeInScene(configurationPlugin.ExerciseConfiguration);
            }
            else
            {
                string errorMessage = string.Format("Service [{0}] not found", initializationOrder[currentLoadingServiceIndex]);
                Failed(FailurePluginType.Service, errorMessage);
            }
        }

        private void OnServiceReady(IService service)
        {
            // The total shown is the number of mapped interfaces, which is not necessarily the
            // length of the order list.
            this.Log(string.Format("Service:[{0}] initialization completed in Scene ({1}/{2})", service.GetType(), currentLoadingServiceIndex + 1, servicesMap.Count));
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnServiceFailed;
            // Handlers are removed before continuing, so the sequence moves on once for each ready
            // event.
            DoDelay("Loaded: " + service.GetType(), ContinueInitialization);
        }

        void ContinueInitialization()
        {
            if (Finished())
                Initialized();
            else
                InitNextService();
        }

        private void OnServiceFailed(IService service, int groupcode, int errorcode, string reason)
        {
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnServiceFailed;
            Failed(FailurePluginType.Service, reason);
        }

        bool Finished()
        {
            // True once the index points at the last entry; with three ordered types, this happens
            // after the service at index 2 is ready.
            return currentLoadingServiceIndex + 1 >= initializationOrder.Count;
        }

        public override void Dispose()
        {
            servicesMap.Clear();
            // After Dispose the map is null, so the finalize methods can run only before it.
            servicesMap = null;
            sceneServices.Clear();
            sceneServices = null;
            Disposed();
        }

        #region OrchestratorPlugin

        public void FinalizeInScene()
        {
            // Walks from the last ordered type to the first, so services are finalized in reverse
            // start order. Types with no mapped service are skipped here rather than reported as
            // failures.
            for (int i = initializationOrder.Count - 1; i >= 0; i--)
            {
                if (servicesMap.TryGetValue(initializationOrder[i], out ISceneService service))
                {
                    logger.Log(LOG_CAT, "Go to FinalizeInScene: " + service.ServiceName + "( " + i + " )");
                    service.FinalizeInScene();
                }
            }
        }

        public void FinalizeInExercixe()
        {
            for (int i = initializationOrder.Count - 1; i >= 0; i--)
            {
                if (servicesMap.TryGetValue(initializationOrder[i], out ISceneService service))
                {
                    service.OnExerciseEndInScene();
                }
            }
        }
        #endregion OrchestratorPlugin
    }
}
