/*
 * Coordinates the passenger flow of the driven vehicle and exposes it to input and to network
 * peers. InitializeInScene prepares the passenger factory, runs Init on each injected manager,
 * registers network messages and flow events, and caches the vehicle's ramp, doors and brakes.
 * Only after that does it mark the service ready, and only then does Update tick the update
 * managers. Stop and boarding requests must pass a handicapped-access check and a check that no
 * transfer is running and the bus is not inside a bus stop. Rejected requests are reported to the
 * server instead. Most methods read the isPassengersFlow flag, which the flow's start and finish
 * events set and clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Passengers.Managers;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengersService : MonoService, IPassengersService
    {
        private List<IPassengersServiceManager> initializableManagers;
        private List<IPassengersServiceUpdateManager> updateableManagers;
        private IBusStopManager busStopManager;
        private IBusPassengers bus;        
        private INetworkMessageService networkMessageService;
        private IPassengersFlow passengersFlow;
        private IPassengersReceiverSyncHandler syncHandler;
        private IVehicleService vehicleService;
        private IPassengerFactoryService passengerFactoryService;
        
        /// <summary>
        /// Read by the request checks. isPassengersFlow is true between the flow's OnStartFlow and
        /// OnFinishFlow, and ResetAll also clears it.
        /// </summary>
        private bool isbusAdaptedForHandicapped;
        private bool isPassengersFlow;
        /// <summary>
        /// Cached in InitializeInScene. The ramp is allowed to be null, which ResetAll checks.
        /// </summary>
        private IRampControl ramp;
        private IDoorCollection doors;
        private IVehicleBrakes brakes;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        
        [Inject]
        private void Inject(List<IPassengersServiceManager> initManagers, List<IPassengersServiceUpdateManager> updateManagers, IBusStopManager bs, IBusPassengers bm,  
            IPassengersFlow pasengersFlow, INetworkMessageService netService, IVehicleService vehicleService, IPassengersReceiverSyncHandler sh, 
            IPassengerFactoryService passengerFactory)
        {
            initializableManagers = initManagers;
            updateableManagers = updateManagers;
            busStopManager = bs;
            bus = bm;
            networkMessageService = netService;
            passengersFlow = pasengersFlow;
            this.vehicleService = vehicleService;
            syncHandler = sh;
            passengerFactoryService = passengerFactory;
        }

        /// <summary>
        /// These flow events forward their accessors, so handlers attach to passengersFlow itself
        /// and fire whenever the flow raises them, without passing through this service.
        /// </summary>
        public event Action OnStartFlow
        {
            add => passengersFlow.OnStartFlow += value;
            remove => passengersFlow.OnStartFlow -= value;
        }
        
        public event Action OnFinishFlow
        {
            add => passengersFlow.OnFinishFlow += value;
            remove => passengersFlow.OnFinishFlow -= value;
        }
        
        public event Action<PassengerType> OnBoardingStart
        {
            add => passengersFlow.OnBoardingStart += value;
            remove => passengersFlow.OnBoardingStart -= value;
        }

        public event Action<PassengerType> OnBoardingCompleted
        {
            add => passengersFlow.OnBoardingCompleted += value;
            remove => passengersFlow.OnBoardingCompleted -= value;
        }

        public event Action<PassengerType> OnUnboardingStart
        {
            add => passengersFlow.OnUnboardingStart += value;
            remove => passengersFlow.OnUnboardingStart -= value;
        }

        public event Action<PassengerType> OnUnboardingCompleted
        {
            add => passengersFlow.OnUnboardingCompleted += value;
            remove => passengersFlow.OnUnboardingCompleted -= value;
        }

        public event Action OnReleaseAllPassengersRequests;
        /// <summary>
        /// Raised only after a request passes both checks, so a rejected request raises neither of
        /// these.
        /// </summary>
        public event Action<PassengerType> OnUnboardPassengersRequest;
        public event Action<PassengerType> OnBoardPassengersRequest;
        public event Action<PassengerType> OnReleaseUnboardPassengersRequest;
      

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // The factory is prepared before any manager Init can use it; for example,
            // BusPropPassengersManager builds its prop passengers through it.
            passengerFactoryService.InitializeInScene(exerciseConfiguration);
            // Managers run Init in the order of the injected list. This matters where one manager
            // reads state that another sets in Init, such as BusTransformParent's Root.
            foreach (var manager in initializableManagers)
            {
                manager.Init();
            }
            
            SubscribeToNetMessages();
            SubscribeToEvents();

            isbusAdaptedForHandicapped = vehicleService.StaticInfo.HudConfigurationParameters.IsAdaptedForHandicapped;
            ramp = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRampControl>();
            doors = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
            brakes = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleBrakes>();

            // Set last, so Update starts ticking the update managers only once everything above is
            // in place.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
        
        public void OnExerciseEndInScene() { }

        public void FinalizeInScene()
        {
            foreach (IPassengersServiceManager manager in initializableManagers)
            {
                // Managers finish before the flow handlers are removed.
                manager.Finish();
            }
            UnsubscribeToEvents();
        }
        
        public void RequestBusStop(PassengerType passengerType)
        {
            // Example: a Handicapped request on a bus whose HUD configuration is not adapted
            // returns here at once, with no network traffic, unlike a request refused by
            // CheckRequestAvailable.
            if (!CheckAccesibleForHandicapped(passengerType)) return;
            if (!CheckRequestAvailable(passengerType, NetMessageType.UNBOARD_PASSENGERS)) return;
            // Unboarding is requested from the bus, while boarding in UploadRequested goes to the
            // bus stop manager.
            bus.RequestStop(passengerType);
            OnUnboardPassengersRequest?.Invoke(passengerType);
        }

        public void UploadRequested(PassengerType passengerType)
        {
            if(!CheckAccesibleForHandicapped(passengerType)) return;
            if (!CheckRequestAvailable(passengerType, NetMessageType.BOARD_PASSENGERS)) return;
            busStopManager.BoardPassengersRequest(passengerType);
            OnBoardPassengersRequest?.Invoke(passengerType);
        }

        private bool CheckAccesibleForHandicapped(PassengerType type)
        {
            // Only Handicapped requests depend on the adaptation flag; every other type passes.
            return type != PassengerType.Handicapped || isbusAdaptedForHandicapped;
        }

        private bool CheckRequestAvailable(PassengerType passsengerType, NetMessageType messageType)
        {
            // Returns true only when no transfer is in progress and no part of the bus is inside
            // the bus stop. The || short-circuits, so the bounds test is skipped while a flow
            // runs. On refusal, it sends a PASSENGERS error and then forwards the requested
            // message type with the passenger type cast to int.
            if (!(isPassengersFlow || IsAnyBusCornerInsideBusStop())) return true;
            
            networkMessageService.ClientSendErrorMessage(NetError.PASSENGERS);    
            networkMessageService.ClientSendMessageToServer(messageType, new IntNetMessage((int)passsengerType));
            
            return false;
        }

        private bool IsAnyBusCornerInsideBusStop()
        {
            // Prefers the bus stop chosen by the bus stop manager and falls back to the perception
            // controller's next bus stop. With neither, the bus counts as outside any stop.
            var busStop = GetSelectedBusStop();
            if (busStop == null)
            {
                var perceptionController = vehicleService.MainVehicle.PerceptionController; 
                busStop = perceptionController.GetNextBusStopEntity;
                if (busStop == null) return false;
            }
            
            var vehicleBoundsWithPassengers = vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.Bounds;
            var vehicleTransform = vehicleService.MainVehicle.Dynamics.VehicleTransform.Transform;

            Bounds     busStopBounds   = busStop.busStopBounds;
            var busStopCollider = busStop.busStopCollider;

            // The vehicle's size bounds and transform are tested against the stop's bounds and
            // collider, and the result is returned as is.
            return BoundsUtils.ContainsAny(busStopBounds, busStopCollider, vehicleBoundsWithPassengers, vehicleTransform);
        }
        
        public bool IsStopRequested(PassengerType type)
        {
            return bus.IsStopRequested(type: type);
        }

        public bool IsUploadStopRequested(PassengerType type)
        {
            return busStopManager.IsUploadRequested(type);
        }

        public bool AnyRequest()
        {
            return passengersFlow.AnyStopRequest();
        }      

        public BusStopPassengersDescriptor GetSelectedBusStop()
        {
            return busStopManager.GetNextBusStop();
        }

        public void ReleaseAllPassengersRequests(bool force = false)
        {
            // Runs when no flow is in progress or when force is true; the single | evaluates both
            // bools. Otherwise only a PASSENGERS error is sent and nothing is released.
            if (!isPassengersFlow | force)
            {
                busStopManager.ReleaseAllRequests();
                OnReleaseAllPassengersRequests?.Invoke();
                networkMessageService.ClientSendMessageToServer(NetMessageType.RELEASE_PASSENGERS, new EmptyNetMessage());
            }
            else
            {
                networkMessageService.ClientSendErrorMessage(NetError.PASSENGERS);
            }
        }
        
        public void ReleaseUploadRequests()
        {
            // Sends two BOARD_PASSENGERS messages, carrying 1 and then 0, and changes no local
            // state.
            networkMessageService.ClientSendMessageToServer(NetMessageType.BOARD_PASSENGERS, new IntNetMessage(1));
            networkMessageService.ClientSendMessageToServer(NetMessageType.BOARD_PASSENGERS, new IntNetMessage(0));
        }

        public void ResetAll()
        {
            // The ramp is optional, so it is unblocked and reset only when the vehicle has one.
            if (ramp != null)
            {
                ramp.ForceUnblock();
                ramp.ResetInputControl();
            }
            
            doors.ForceUnblock();
            brakes.ForceUnblock();
            
            // The running transfer is completed first. Then the flow flag is cleared and all
            // requests are released with force, so the release cannot be refused. Only after that
            // is the flow restarted and the vehicle's syncs removed.
            passengersFlow.ForceCompleteTransfer();
            isPassengersFlow = false;
            ReleaseAllPassengersRequests(true);
            passengersFlow.ForceStart();
            syncHandler.RemoveAllSyncsFromVehicle();
        }

        private void SubscribeToNetMessages()
        {
            // Registers the board, unboard and release message types for server broadcast to
            // others; these are the types this class sends to the server.
            networkMessageService.RegisterServerBroadcastOthers<IntNetMessage>(NetMessageType.BOARD_PASSENGERS);
            networkMessageService.RegisterServerBroadcastOthers<IntNetMessage>(NetMessageType.UNBOARD_PASSENGERS);
            networkMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.RELEASE_PASSENGERS);

            // Only the pieces request gets a handler, answered by OnPiecesPassengerRequested.
            networkMessageService.RegisterServerMessageHandler(NetMessageType.PIECES_PASSENGERS_REQUEST, OnPiecesPassengerRequested); 
        }

        private void SubscribeToEvents()
        {
            // Each += here has a matching -= in UnsubscribeToEvents, which FinalizeInScene calls,
            // so a new handler must be added to both.
            passengersFlow.OnStartFlow += OnPassengersFlowOnOnStartFlow;
            passengersFlow.OnFinishFlow += OnPassengersFlowOnOnFinishFlow;
            passengersFlow.OnBoardingCompleted += OnBoardingCompletedToPI;
            passengersFlow.OnUnboardingCompleted += OnUnboardingCompletedToPI;
        }

        private void UnsubscribeToEvents()
        {
            passengersFlow.OnStartFlow -= OnPassengersFlowOnOnStartFlow;
            passengersFlow.OnFinishFlow -= OnPassengersFlowOnOnFinishFlow;
            passengersFlow.OnBoardingCompleted -= OnBoardingCompletedToPI;
            passengersFlow.OnUnboardingCompleted -= OnUnboardingCompletedToPI;
        }

        private void OnUnboardingCompletedToPI(PassengerType passenger)
        {
          
            // Completed transfers are reported with the same message types that
            // CheckRequestAvailable uses for rejected requests, carrying the passenger type as an
            // int.
            networkMessageService.ClientSendMessageToServer(NetMessageType.UNBOARD_PASSENGERS, new IntNetMessage((int)passenger));
        }

        private void OnBoardingCompletedToPI(PassengerType passenger)
        {
          
            networkMessageService.ClientSendMessageToServer(NetMessageType.BOARD_PASSENGERS , new IntNetMessage((int)passenger));
        }

        private void OnPassengersFlowOnOnFinishFlow()
        {
            isPassengersFlow = false;
        }

        private void OnPassengersFlowOnOnStartFlow()
        {
            isPassengersFlow = true;
        }

        private void OnPiecesPassengerRequested(NetworkMessage message)
        {
            // Builds one entry per passenger from the factory. Each entry holds the passenger's
            // network id, the count and ids of all its PieceDescriptor children including inactive
            // ones (the true argument), and whether it is active in the hierarchy. Example: a
            // passenger with three pieces, one of them disabled, gives Length 3 and three ids.
            var list = new List<PiecesPassengerData>();
            var passengers = passengerFactoryService.GetAllPassengers(); 
            
            foreach (var passenger in passengers)
            {
                var data = new PiecesPassengerData();
                data.PassengerId =  passenger.gameObject.GetComponent<NetworkIdentity>().netId;
                var pieces = passenger.GetComponentsInChildren<PieceDescriptor>(true).ToList();
                data.Length = pieces.Count;
                foreach (var p in pieces) data.PiecesPassengerId.Add(p.gameObject.GetComponent<NetworkIdentity>().netId);
                data.status = passenger.gameObject.activeInHierarchy;
                list.Add(data);
            }
 
            // The whole list goes out in one message with its count, so no passengers means an
            // empty list with count 0.
            var msg = new PiecesPassengersNetMessage(list, list.Count);
            networkMessageService.ServerSendMessageToOthers(NetMessageType.PIECES_PASSENGERS_RESPONSE, msg);
        }

        private void Update()
        {
            // Skips ticking until InitializeInScene has set the ready flag. Managers then tick
            // every frame in injected list order.
            if (!IsServiceReady) return;
            foreach (var manager in updateableManagers)
            {
                manager.OnUpdate();
            }
        }
    }
}
