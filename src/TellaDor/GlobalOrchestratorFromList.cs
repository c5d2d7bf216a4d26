/*
 * Starts injected global services one at a time, in the order given by an injected list of
 * interface types, and then signals that the simulator can start. Initialize first maps each
 * listed interface to an injected service that implements it. It then starts the service at the
 * current index. Each ready callback advances the index and starts the next service, so the chain
 * is driven by events rather than a loop. Progress, failures and completion are relayed through
 * public events, and the loading screen is shown once the GUI service reports ready.
 */
namespace TellaDor.Services
{
    using TellaDor.Exceptions;
    using TellaDor.Log;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Zenject;

    public class GlobalOrchestratorFromList
    {
        #region Variables

        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(GlobalOrchestratorFromList).ToString().RemoveNamespaceFromClassName();

        /// <summary>
        /// Position in initializationOrder of the service being started now. It is advanced only by
        /// a ready callback and is reset to 0 once every listed type is done.
        /// </summary>
        private int serviceIndex;

        /// <summary>
        /// Concrete types that already reported ready. A repeat ready from one of these is ignored
        /// and does not advance the index. This list is not cleared on completion.
        /// </summary>
        private List<Type> alreadyInitializedServices = new List<Type>();

        /// <summary>
        /// Maps an interface type from initializationOrder to its service. The first service in
        /// globalServices that implements an interface keeps that key.
        /// </summary>
        private Dictionary<Type, IGlobalService> map = new Dictionary<Type, IGlobalService>();

        [Inject(Id = "globalInitializationOrder")]
        private List<Type> initializationOrder;

        [Inject]
        private List<IGlobalService> globalServices;

        [Inject]
        private ProductFsmFactory fsmFactory;

        /// <summary>
        /// Set to true only in StartSimulator, after the last listed type's service reports ready.
        /// </summary>
        public bool AreServiceInitialized
        {
            get;
            private set;
        }

        #endregion

        #region Events

        public event Action OnInitializationComplete;
        public event LoadProgress OnLoadProgress;
        public event LoadComplete OnLoadComplete;
        public event LoadFailed OnLoadFailed;

        /// <summary>
        /// Removes itself first, so the screen changes once per subscription. It then passes screen
        /// data that carries this orchestrator, so the screen can reach its load events.
        /// </summary>
        private void SetLoadingScreen(IService service)
        {
            this._guiService.OnServiceReady -= SetLoadingScreen;
            var data = ScriptableObject.CreateInstance<GlobalOrchestratorScreenData>();
            data.GlobalOrchestrator = this;
            this._guiService.ChangeScreen("LoadingSimulatorScreen", data);
        }

        #endregion

        [Inject]
        private IGUIService _guiService;

        [Inject]
        private IErrorHandler errorHandler;

        public void Initialize()
        {
            // A scene loaded after the list has finished (the next exercise) goes on at once.
            if (this.AreServiceInitialized)
            {
                this.OnInitializationComplete?.Invoke();
                return;
            }

            // Subscribed before any service starts, so the loading screen appears as soon as the
            // GUI service reports ready during the chain.
            this._guiService.OnServiceReady += SetLoadingScreen;

            this.MapInterfacesToServices();

            this.InitializeGlobalServices();
        }

        private void MapInterfacesToServices()
        {
            logger.Log(this.logTag, "Mapping Interfaces with services");

            // Every interface of a service that appears in initializationOrder and is not yet a
            // key is added, so one service can be mapped under several interfaces.
            for (int i = 0, size = this.globalServices.Count; i < size; i++)
            {
                Type[] interfaces = globalServices[i].GetType().GetInterfaces();

                bool found = false;

                for (int j = 0, interfacesSize = interfaces.Length; j < interfacesSize && !found; j++)
                {
                    if (this.initializationOrder.Contains(interfaces[j]))
                    {
                        if (!this.map.ContainsKey(interfaces[j]))
                        {
                            this.MapInterfaceToService(interfaces[j], this.globalServices[i]);
                        }
                    }
                }
            }
        }

        private void MapInterfaceToService(Type interfaceService, IGlobalService service)
        {
            this.map.Add(interfaceService, service);
            string log = string.Format(
                "{0} -> {1}"
                , interfaceService.ToString().RemoveNamespaceFromClassName()
                , service.ToString().RemoveNamespaceFromClassName());
            this.logger.Log(this.logTag, log);
        }

        private void InitializeGlobalServices()
        {
            this.logger.Log(this.logTag, "Initializing Global Services");

            // Reports the first step as 1/count with an empty name; with four listed types that is
            // 0.25.
            if (this.OnLoadProgress != null)
                this.OnLoadProgress(string.Empty, 1f / initializationOrder.Count);

            IGlobalService service;
            // Starts only the service at the current index; each later one is started from the
            // ready handler.
            if (this.map.TryGetValue(this.initializationOrder[this.serviceIndex], out service))
            {
                service.OnServiceReady += HandleOnGlobalServiceInitialized;
                service.OnServiceFailed += HandleOnGlobalServiceInitializationFailed;

                this.logger.Log(this.logTag, "Trying to initialize " + service.ServiceName.RemoveNamespaceFromClassName());
                service.GlobalInitialization();
            }
        }

        /// <summary>
        /// Handles the on global service initialized.
        /// </summary>
        /// <param name="service">Service.</param>
        private void HandleOnGlobalServiceInitialized(IService service)
        {
            logger.Log(this.logTag, service.ServiceName.RemoveNamespaceFromClassName() + " is ready");

            // Handlers are removed before the duplicate check, so these subscriptions deliver at
            // most one ready per start.
            service.OnServiceReady -= HandleOnGlobalServiceInitialized;
            service.OnServiceFailed -= HandleOnGlobalServiceInitializationFailed;

            // check if the service have already been initialized
            if (this.alreadyInitializedServices.Contains(service.GetType()))
                return;

            this.alreadyInitializedServices.Add(service.GetType());

            this.serviceIndex++;

            // If there are no more services to initialize,
            // start simulator
            if (this.serviceIndex >= this.initializationOrder.Count)
            {
                this.StartSimulator();
            }
            else
            {
                // Load next service in the list
                IGlobalService glService;
                if (this.map.TryGetValue(this.initializationOrder[this.serviceIndex], out glService))
                {
                    // Uses the name of the service that just finished and (index + 1) / count.
                    // With four types, after the first ready the index is 1 and the value is 0.5.
                    if (this.OnLoadProgress != null)
                        this.OnLoadProgress(service.ServiceName, (this.serviceIndex + 1f) / initializationOrder.Count);

                    glService.OnServiceReady += HandleOnGlobalServiceInitialized;
                    glService.OnServiceFailed += HandleOnGlobalServiceInitializationFailed;

                    glService.GlobalInitialization();
                }
                else
                {
                    // A listed type with no mapped service ends the chain here: the error is
                    // raised and OnLoadFailed fires, but no further service is started.
                    string reason = "Service [" + this.initializationOrder[this.serviceIndex] + "] is not set in the map";
                    this.errorHandler.RaiseError(30, 5, reason);

                    if (this.OnLoadFailed != null)
                        this.OnLoadFailed(
                            30,
                            5,
                            reason);
                }
            }
        }

        /// <summary>
        /// Neither advances the index nor removes handlers, so the chain waits on this service. The
        /// error goes to both the error handler and the OnLoadFailed listeners.
        /// </summary>
        private void HandleOnGlobalServiceInitializationFailed(
            IService service,
            int groupError,
            int errorCode,
            string reason)
        {
            // Publish the error
            this.errorHandler.RaiseError(groupError, errorCode, reason);

            if (this.OnLoadFailed != null)
            {
                this.OnLoadFailed(
                    groupError,
                    errorCode,
                    reason);
            }
        }

        private void StartSimulator()
        {
            logger.Log(this.logTag, "---- Starting Simulation");
            this.AreServiceInitialized = true;
            // The index is reset to the first type, although Initialize returns early while
            // AreServiceInitialized is true.
            this.serviceIndex = 0;

            if (this.OnInitializationComplete != null)
            {
                this.OnInitializationComplete();
            }
        }

        #region event from gui

        /// <summary>
        /// Relays GUI actions to subscribers; nothing fires when none are attached.
        /// </summary>
        public event Action OnBackFromSimulationEvent;
        public void OnBackFromSimulation()
        {
            if (this.OnBackFromSimulationEvent.IsNotNull())
                this.OnBackFromSimulationEvent();
        }

        public event Action OnGoToSimulationEvent;
        public void OnGoToSimulation()
        {
            if (this.OnGoToSimulationEvent.IsNotNull())
                this.OnGoToSimulationEvent();
        }

        #endregion
    }
}
