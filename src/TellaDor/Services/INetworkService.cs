using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

// The project's INetworkService: the public surface of SimNetworkManager, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface INetworkService : IGlobalService
    {
        bool RegisterSpawnableObject(GameObject go);
        event SimulatorSessionReceived OnSimulationSessionReceived;
        event SimulatorSessionDeleted OnSimulationSessionDeleted;
        Dictionary<string, SimulatorNetSession> Sessions { get; }
        NETWORK_MODE NetworkMode { get; }
        event ConnectionAction OnServerConnectedClient;
        event ConnectionAction OnServerAddedPlayer;
        void SpawnSceneObjects();
        event Action OnHostStarted;
        event Action OnHostStopped;
        event Action<string, string> OnUdpMessageReceived;
        void SendUdpMessage(string message, string ip);
        bool IsClientReady { get; set; }
        event ConnectionAction OnClientConnected;
        event ConnectionAction OnClientDisconnected;
        NetworkClient Client { get; }
        NetworkConnection Connection { get; set; }
        bool IsConnected();
        void SetClientReady();
        void StartDiscovery(string discoveryName, string discoveryStatus, string serialNumber);
        void StopDiscovery();
        void AddSimulationSession(SimulatorNetSession netSession);
        void StartNetwork();
        void StartNetwork(NETWORK_MODE mode);
        void StopNetwork();
        void SetSimulationAddress(string host, string port);
        void SetSimulationScene(string scene);
        bool IsClient();
        bool IsHost();
        GameObject GetRegisteredGameObject(NetworkHash128 id);
        GameObject GetRegisteredGameObject(string name);
    }
}
