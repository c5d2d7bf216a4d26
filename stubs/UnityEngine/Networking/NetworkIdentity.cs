// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkIdentity, the network id of a GameObject.
// The host's own client shares the server's objects; a client of another process holds copies (ClientScene.OnObjectSpawn).
// The server holds authority over a spawned object until it assigns it to a client of another process.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        internal static readonly Dictionary<NetworkInstanceId, NetworkIdentity> spawned = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        private static uint s_NextNetworkId = 1;

        [SerializeField] private NetworkHash128 m_AssetId;
        [SerializeField] private bool m_ServerOnly;
        [SerializeField] private bool m_LocalPlayerAuthority;

        private NetworkInstanceId m_NetId;
        private bool m_IsServer;
        private bool m_HasAuthority;
        private NetworkConnection m_ClientAuthorityOwner;
        private NetworkConnection m_ConnectionToClient;
        private readonly List<NetworkConnection> m_Observers = new List<NetworkConnection>();

        public NetworkInstanceId netId => m_NetId;
        public NetworkHash128 assetId
        {
            get
            {
                EnsureAssetId();
                return m_AssetId;
            }
        }

        public bool isServer => m_IsServer && NetworkServer.active;
        public bool isClient => !m_NetId.IsEmpty() && NetworkClient.active;
        public bool hasAuthority => m_HasAuthority;
        public bool isLocalPlayer => playerControllerId != -1 && m_ConnectionToClient != null && m_ConnectionToClient.connectionId == 0;
        public short playerControllerId { get; internal set; } = -1;

        public bool serverOnly { get => m_ServerOnly; set => m_ServerOnly = value; }
        public bool localPlayerAuthority { get => m_LocalPlayerAuthority; set => m_LocalPlayerAuthority = value; }

        public NetworkConnection clientAuthorityOwner => m_ClientAuthorityOwner;
        public NetworkConnection connectionToClient => m_ConnectionToClient;
        public NetworkConnection connectionToServer => ClientScene.readyConnection;
        public ReadOnlyCollection<NetworkConnection> observers => m_Observers.AsReadOnly();

        // Prefabs never given an id get one from their name, so a clone and its prefab agree.
        internal void EnsureAssetId()
        {
            if (m_AssetId.IsValid()) return;
            string baseName = name ?? string.Empty;
            if (baseName.EndsWith("(Clone)")) baseName = baseName.Substring(0, baseName.Length - "(Clone)".Length).TrimEnd();
            m_AssetId = NetworkHash128.FromName(baseName);
        }

        internal void OnSpawned()
        {
            if (!m_NetId.IsEmpty() && spawned.ContainsKey(m_NetId)) return;
            m_NetId = new NetworkInstanceId(s_NextNetworkId++);
            spawned[m_NetId] = this;
            m_IsServer = true;
            m_HasAuthority = true;
            m_Observers.Clear();
            m_Observers.AddRange(NetworkServer.connections);
            NetworkServer.SendSpawn(this, null);
        }

        // A server's object copied on a client in another process: it takes the server's id.
        internal void OnClientSpawned(NetworkInstanceId netId)
        {
            m_NetId = netId;
            spawned[netId] = this;
        }

        internal void SetClientAuthority(bool authority) => m_HasAuthority = authority;

        internal void OnDespawned()
        {
            foreach (NetworkBehaviour behaviour in GetComponents<NetworkBehaviour>())
            {
                try
                {
                    behaviour.OnNetworkDestroy();
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex, behaviour);
                }
            }
            if (!m_NetId.IsEmpty()) spawned.Remove(m_NetId);
            m_IsServer = false;
            m_HasAuthority = false;
            m_ClientAuthorityOwner = null;
            m_Observers.Clear();
        }

        public bool AssignClientAuthority(NetworkConnection conn)
        {
            if (!isServer)
            {
                Debug.LogError("AssignClientAuthority can only be called on the server for spawned objects.");
                return false;
            }
            if (m_LocalPlayerAuthority)
            {
                Debug.LogError("AssignClientAuthority cannot be used for NetworkIdentity with LocalPlayerAuthority set.");
                return false;
            }
            if (m_ClientAuthorityOwner != null && conn != m_ClientAuthorityOwner)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " already has an owner. Use RemoveClientAuthority() first.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " owner cannot be null. Use RemoveClientAuthority() instead.");
                return false;
            }
            m_ClientAuthorityOwner = conn;
            m_ConnectionToClient = conn;
            m_HasAuthority = conn.hostId == -1; // the server gives it up; the host's own client shares the object and takes it
            conn.clientOwnedObjects.Add(m_NetId);
            if (conn.hostId != -1) conn.Send(MsgType.LocalClientAuthority, new ClientAuthorityMessage { netId = m_NetId, authority = true });
            return true;
        }

        public bool RemoveClientAuthority(NetworkConnection conn)
        {
            if (!isServer || m_ClientAuthorityOwner == null || conn != m_ClientAuthorityOwner) return false;
            conn.clientOwnedObjects.Remove(m_NetId);
            m_ClientAuthorityOwner = null;
            return true;
        }

        internal void SetPlayer(NetworkConnection conn, short controllerId)
        {
            m_ConnectionToClient = conn;
            playerControllerId = controllerId;
        }

        internal void HandleCommand(int cmdHash, NetworkReader reader)
        {
            if (!NetworkBehaviour.InvokeCommand(this, cmdHash, reader))
                Debug.LogError("Found no behaviour for incoming Command [" + cmdHash + "] on " + gameObject + ", the server and client should have the same NetworkBehaviour instances [netId=" + netId + "].");
        }

        internal void HandleRpc(int rpcHash, NetworkReader reader)
        {
            if (!NetworkBehaviour.InvokeRpc(this, rpcHash, reader))
                Debug.LogError("Found no behaviour for incoming ClientRpc [" + rpcHash + "] on " + gameObject + ", the server and client should have the same NetworkBehaviour instances [netId=" + netId + "].");
        }

        private void OnDestroy()
        {
            if (!m_NetId.IsEmpty() && spawned.TryGetValue(m_NetId, out NetworkIdentity registered) && ReferenceEquals(registered, this))
                spawned.Remove(m_NetId);
        }
    }
}
