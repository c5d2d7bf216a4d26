/*
 * Streams vehicle telemetry between networked peers in one of two modes, chosen by which Init
 * method is called. In send mode the server is set to relay TELEMETRY and TELEMETRY_REQUEST
 * messages to other clients. A TELEMETRY_REQUEST arriving at this client starts a coroutine that
 * repeatedly packs every telemetry item into one message and sends it to the server.
 * PI_LEAVING_SESSION or any client disconnect stops every coroutine this instance owns. In receive
 * mode a TELEMETRY handler is registered, one request is sent, and the latest value per id is
 * cached for GetValue, ContainsId and TryGetValue. Close tears down whichever mode was set up.
 */
using System.Collections.Generic;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;

namespace TellaDor.Services.Telemetry
{
    public class NetTelemetryManager
    {
        /// <summary>
        /// netService, coroutineService and telemetryData are set only by InitSendMode;
        /// netMessageService is shared by both modes.
        /// </summary>
        private INetworkService netService;
        private INetworkMessageService netMessageService;
        private ICoroutineService coroutineService;
        private IEnumerable<TelemetryData> telemetryData;

        /// <summary>
        /// Only InitReceiveMode sets receiveMessageID, so Close uses it to tell the two modes
        /// apart.
        /// </summary>
        private NetworkMessageID requestMessageID;
        private NetworkMessageID receiveMessageID;
        private NetworkMessageID piLeavingMessageID;

        /// <summary>
        /// The handler is registered before the request is sent, so the first TELEMETRY reply
        /// already has somewhere to go.
        /// </summary>
        public void InitReceiveMode(INetworkMessageService netMessageService)
        {
            this.netMessageService = netMessageService;
            receiveMessageID = netMessageService.RegisterClientMessageHandler<TelemetryNetMessage>(NetMessageType.TELEMETRY, OnTelemetryReceived);
            netMessageService.ClientSendMessageToServer(NetMessageType.TELEMETRY_REQUEST);
        }

        /// <summary>
        /// The server relays are registered here so that a receiver's request reaches this peer and
        /// this peer's telemetry reaches the receivers.
        /// </summary>
        public void InitSendMode(INetworkService netService, INetworkMessageService netMessageService, ICoroutineService coroutineService, IEnumerable<TelemetryData> telemetryData)
        {
            this.netService = netService;
            this.telemetryData = telemetryData;
            this.netMessageService = netMessageService;
            this.coroutineService = coroutineService;

            // The connection argument is ignored, so a disconnect of any client stops streaming.
            netService.OnClientDisconnected += OnClientDisconnected;

            netMessageService.RegisterServerBroadcastOthers<TelemetryNetMessage>(NetMessageType.TELEMETRY);
            netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.TELEMETRY_REQUEST);

            requestMessageID = netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.TELEMETRY_REQUEST, OnTelemetryRequested);
            // StopTelemetry takes a BaseNetMessage so it fits the handler signature directly; the
            // message itself is unused.
            piLeavingMessageID = netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION, StopTelemetry);
        }

        private void OnClientDisconnected(NetworkConnection conn)
        {
            // Passing null is fine because StopTelemetry never reads its argument.
            StopTelemetry(null);
        }

        private void StopTelemetry(BaseNetMessage message)
        {
            coroutineService.StopAllCoroutines(this);
        }

        /// <summary>
        /// If neither Init method ran, receiveMessageID is unset and netMessageService is null, so
        /// Close returns without doing anything. Cached received values are left in place.
        /// </summary>
        public void Close()
        {
            if (receiveMessageID.IsNotNull())
            {
                if (netMessageService.IsNotNull()) netMessageService.UnRegisterClientMessageHandler(receiveMessageID);
            }

            else
            {
                if (netMessageService.IsNull()) return;

                netMessageService.UnRegisterServerMessageHandler(NetMessageType.TELEMETRY);
                netMessageService.UnRegisterServerMessageHandler(NetMessageType.TELEMETRY_REQUEST);
                netMessageService.UnRegisterClientMessageHandler(requestMessageID);
                netMessageService.UnRegisterClientMessageHandler(piLeavingMessageID);
                if (coroutineService.IsNotNull()) coroutineService.StopAllCoroutines(this);
                if (netService.IsNotNull()) netService.OnClientDisconnected -= OnClientDisconnected;
            }
        }

        private void OnTelemetryRequested(BaseNetMessage message)
        {
            // Every request starts another coroutine. StopTelemetry ends all of them together,
            // because StopAllCoroutines is keyed on this instance.
            coroutineService.StartCoroutine(this, SendTelemetry());
        }

        /// <summary>
        /// Runs until its coroutines are stopped from outside. One message object is reused on
        /// every pass, and telemetryData is enumerated again on each pass, so each send reflects
        /// what the sequence yields at that moment.
        /// </summary>
        private IEnumerator<float> SendTelemetry()
        {
            float waitTime = CoroutineUtils.WaitForSeconds(0.3f);

            TelemetryNetMessage telemetryNetMsg = new TelemetryNetMessage();

            while (true)
            {
                foreach (var data in telemetryData)
                {
                    // Each item's header string is turned back into its TelemetryId to get the
                    // numeric key, and ToValueFloat supplies the value.
                    telemetryNetMsg.AddData(TelemetryId.GetTelemetryByHeader(data.ToHeaderString()).Id, data.ToValueFloat());
                }

                netMessageService.ClientSendMessageToServer(NetMessageType.TELEMETRY, telemetryNetMsg);
                yield return waitTime;
            }
        }

        /// <summary>
        /// Keyed by TelemetryId.Id. A later message for the same id overwrites the earlier value,
        /// and entries are never removed.
        /// </summary>
        private Dictionary<int, float> lastReceivedValue = new Dictionary<int, float>();
        private void OnTelemetryReceived(BaseNetMessage netMsg)
        {
            TelemetryNetMessage value = netMsg as TelemetryNetMessage;
            ReadData(value);
        }

        private void ReadData(TelemetryNetMessage netMessage)
        {
            var list = netMessage.GetData();
            foreach (var key in list.Keys)
            {
                lastReceivedValue[TelemetryId.GetTelemetryById(key).Id] = list[key];
            }
        }
        /// <summary>
        /// An id not yet received reads as 0, which looks the same as a real 0. Use ContainsId or
        /// TryGetValue to tell the two apart.
        /// </summary>
        public float GetValue(TelemetryId id)
        {
            return lastReceivedValue.ContainsKey(id.Id) ? lastReceivedValue[id.Id] : 0;
        }

        public bool ContainsId(TelemetryId id)
        {
            return lastReceivedValue.ContainsKey(id.Id);
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            if (lastReceivedValue.TryGetValue(id.Id, out value))
            {
                return true;
            }
            else
            {
                // On a miss the out value is set to -1 rather than left at its default.
                value = -1;
                return false;
            }
        }
    }
}
