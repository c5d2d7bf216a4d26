/*
 * Client-side passenger service that switches itself on only when the vehicle found under the
 * context's "VEHICLE_TYPE_SIM" menu key is a bus. When it is, InitializeInScene starts each
 * injected manager, registers the network handlers, marks the service ready and then asks the
 * server for the passengers' pieces. Incoming board, unboard and release messages are raised as
 * events, the first two carrying a PassengerType. The pieces response reparents networked piece
 * objects under their passenger objects. FinalizeInScene stops the managers and removes the
 * handlers only if that bus path was taken.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PIPassengersService : MonoService, IPIPassengersService
    {
        /// <summary>
        /// Handles returned at registration, kept so UnsubscribeToMessages removes exactly the
        /// handlers this service added.
        /// </summary>
        private NetworkMessageID boardPassengersMessage;
        private NetworkMessageID unboardPassengersMessage;
        private NetworkMessageID releaseAllPassengersMessage;
        private NetworkMessageID piecesPassengersMessage;
        
        private List<IPassengersServiceManager> managers;
        private INetworkMessageService networkMessageService;
        private IVehicleDatabaseService vehicleDatabaseService;
        private IContextService contextService;

        /// <summary>
        /// True only for a bus. It gates FinalizeInScene, so a non-bus scene never calls Finish or
        /// unregisters handles that were never set.
        /// </summary>
        private bool initialize;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public event Action OnNetReleaseAllPassengersRequests;
        public event Action<PassengerType> OnNetRequestBusStop;
        public event Action<PassengerType> OnNetUploadRequested;
        
        [Inject]
        private void Inject([InjectOptional] List<IPassengersServiceManager> m, INetworkMessageService netService, IContextService contextService, IVehicleDatabaseService vehicleDatabaseService)
        {
            managers = m;
            networkMessageService = netService;
            this.vehicleDatabaseService = vehicleDatabaseService;
            this.contextService = contextService;
        }

        /// <summary>
        /// In both branches the ready event fires, so code waiting on it is released even when the
        /// service stays inactive.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            initialize = vehicleDatabaseService
                .GetByMenuKey(contextService.GetVariableValue<string>("VEHICLE_TYPE_SIM"))
                .IsBus();  
            if (!initialize)
            {
                SetServiceReady();
                return;
            }
            
            foreach (var manager in managers)
            {
                manager.Init();
            }
            // The handlers are registered before SendRequestMessage runs, so the
            // PIECES_PASSENGERS_RESPONSE handler is in place when the request goes out.
            SubscribeToMessages();
            SetServiceReady();
            
            SendRequestMessage();
        }

        private void SetServiceReady()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void OnExerciseEndInScene()
        {
        }
        
        public void FinalizeInScene()
        {
            if (!initialize) return;
            foreach (var manager in managers)
            {
                manager.Finish();
            }
            UnsubscribeToMessages();
        }

        private void SubscribeToMessages()
        {
            // BOARD_PASSENGERS is routed to OnNetUploadRequested, and UNBOARD_PASSENGERS below to
            // OnNetRequestBusStop.
            boardPassengersMessage = networkMessageService.RegisterClientMessageHandler<IntNetMessage>(NetMessageType.BOARD_PASSENGERS,ReceiveReleaseUploadRequested);
            unboardPassengersMessage = networkMessageService.RegisterClientMessageHandler<IntNetMessage>(NetMessageType.UNBOARD_PASSENGERS, ReceiveReleaseStopRequested);
            releaseAllPassengersMessage = networkMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.RELEASE_PASSENGERS, ReceiveReleaseAllPassengersRequests);
            
            // The request type gets no handle here, so UnsubscribeToMessages has nothing to remove
            // for it.
            networkMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PIECES_PASSENGERS_REQUEST);
            piecesPassengersMessage = networkMessageService.RegisterClientMessageHandler<PiecesPassengersNetMessage>(NetMessageType.PIECES_PASSENGERS_RESPONSE, ReceivePiecesPassengersSync);
        }

        private void UnsubscribeToMessages()
        {
            networkMessageService.UnRegisterClientMessageHandler(boardPassengersMessage); 
            networkMessageService.UnRegisterClientMessageHandler(unboardPassengersMessage);
            networkMessageService.UnRegisterClientMessageHandler(releaseAllPassengersMessage);
            
            networkMessageService.UnRegisterClientMessageHandler(piecesPassengersMessage);
        }

        private void SendRequestMessage()
        {
            networkMessageService.ClientSendMessageToServer(NetMessageType.PIECES_PASSENGERS_REQUEST, new EmptyNetMessage());
        }
        
        /// <summary>
        /// The payload is ignored and listeners are notified without arguments.
        /// </summary>
        private void ReceiveReleaseAllPassengersRequests(BaseNetMessage netmsg)
        {
            OnNetReleaseAllPassengersRequests?.Invoke();
        }
        
        private void ReceiveReleaseStopRequested(BaseNetMessage netmsg)
        {
            var msg = netmsg as IntNetMessage;
            // The int payload is cast straight to PassengerType with no range check.
            OnNetRequestBusStop?.Invoke((PassengerType)msg.value);        
        }
        
        private void ReceiveReleaseUploadRequested(BaseNetMessage netmsg)
        {
            var msg = netmsg as IntNetMessage;
            OnNetUploadRequested?.Invoke((PassengerType)msg.value);
        }
        
        private void ReceivePiecesPassengersSync(BaseNetMessage netmsg)
        {
          
            // This is a direct cast, unlike the as-casts in the other handlers.
            var msg = (PiecesPassengersNetMessage)netmsg;
            SetParentPiecesPassengers(msg.Length, msg.PiecesPassengersNetIds);
        }
        
        /// <summary>
        /// Each entry names one passenger net id and its pieces. If the declared length differs
        /// from the list count, an error is logged and nothing is reparented.
        /// </summary>
        private void SetParentPiecesPassengers(int length, List<PiecesPassengerData> piecesPassengersNetIds)
        {
            if (piecesPassengersNetIds.Count != length)   
            {
                Debug.LogError("Set Parent Pieces Passengers: [piecesPassengersNetIds.Count != length]");
            }
            else
            {    
                for (int i = 0; i < length; i++)
                {                  
                    // Objects are looked up by network id among the objects this client has
                    // spawned.
                    GameObject passenger = UnityEngine.Networking.ClientScene.FindLocalObject(piecesPassengersNetIds[i].PassengerId);   
                    // The inner loop uses each entry's own Length, so that value bounds the reads
                    // from PiecesPassengerId. Each piece becomes a child of the passenger with its
                    // local position and rotation reset.
                    for (var j = 0; j < piecesPassengersNetIds[i].Length; j++)
                    {      
                        GameObject piece = UnityEngine.Networking.ClientScene.FindLocalObject(piecesPassengersNetIds[i].PiecesPassengerId[j]);  
                        
                        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(passenger.transform, piece.transform);
                        
                    }
                    // Init runs only after all of this passenger's pieces have been attached.
                    passenger.GetComponent<PassengerAnimationController>().Init();
                    if (piecesPassengersNetIds[i].status == false)
                    {
                        // A passenger whose status is false is not deactivated. It is moved to
                        // 50000 on every axis, so the object stays active but sits far from the
                        // origin.
                        passenger.transform.position = new Vector3(50000, 50000, 50000);
                    }
                }
            }
        }
    }
}
