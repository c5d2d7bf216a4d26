// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkBehaviour with the Command/ClientRpc plumbing
// that UNet's code generation calls (RegisterCommandDelegate, SendCommandInternal, SendRPCInternal...).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        private struct Invoker
        {
            public Type invokeClass;
            public CmdDelegate invokeFunction;
        }

        private static readonly Dictionary<int, Invoker> s_Commands = new Dictionary<int, Invoker>();
        private static readonly Dictionary<int, Invoker> s_Rpcs = new Dictionary<int, Invoker>();

        private NetworkIdentity m_MyView;

        private NetworkIdentity myView
        {
            get
            {
                if (m_MyView == null) m_MyView = GetComponent<NetworkIdentity>();
                return m_MyView;
            }
        }

        public bool isServer => myView != null && myView.isServer;
        public bool isClient => myView != null && myView.isClient;
        public bool isLocalPlayer => myView != null && myView.isLocalPlayer;
        public bool hasAuthority => myView != null && myView.hasAuthority;
        public bool localPlayerAuthority => myView != null && myView.localPlayerAuthority;
        public NetworkInstanceId netId => myView != null ? myView.netId : NetworkInstanceId.Zero;
        public NetworkConnection connectionToServer => myView != null ? myView.connectionToServer : null;
        public NetworkConnection connectionToClient => myView != null ? myView.connectionToClient : null;
        public short playerControllerId => myView != null ? myView.playerControllerId : (short)-1;

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;

        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        public virtual void OnNetworkDestroy() { }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            s_Commands[cmdHash] = new Invoker { invokeClass = invokeClass, invokeFunction = func };
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            s_Rpcs[cmdHash] = new Invoker { invokeClass = invokeClass, invokeFunction = func };
        }

        // The writer holds [0][MsgType.Command][cmdHash][netId][args]; it goes to the server through the ready connection.
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer && !hasAuthority)
            {
                Debug.LogWarning("Trying to send command for object without authority.");
                return;
            }
            if (ClientScene.readyConnection == null)
            {
                Debug.LogError("Send command attempted with no client running [client=" + connectionToServer + "].");
                return;
            }
            writer.FinishMessage();
            ClientScene.readyConnection.SendWriter(writer, channelId);
        }

        // The writer holds [0][MsgType.Rpc][rpcHash][netId][args]; it goes to every ready client.
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object");
                return;
            }
            writer.FinishMessage();
            NetworkServer.SendWriterToReady(gameObject, writer, channelId);
        }

        internal static bool InvokeCommand(NetworkIdentity identity, int cmdHash, NetworkReader reader)
            => Invoke(s_Commands, identity, cmdHash, reader);

        internal static bool InvokeRpc(NetworkIdentity identity, int rpcHash, NetworkReader reader)
            => Invoke(s_Rpcs, identity, rpcHash, reader);

        private static bool Invoke(Dictionary<int, Invoker> table, NetworkIdentity identity, int hash, NetworkReader reader)
        {
            if (!table.TryGetValue(hash, out Invoker invoker)) return false;
            foreach (NetworkBehaviour behaviour in identity.GetComponents<NetworkBehaviour>())
            {
                if (behaviour.GetType() != invoker.invokeClass && !invoker.invokeClass.IsInstanceOfType(behaviour)) continue;
                invoker.invokeFunction(behaviour, reader);
                return true;
            }
            return false;
        }
    }

    public class NetworkCRC
    {
        private static readonly Dictionary<string, int> s_Scripts = new Dictionary<string, int>();

        public static bool scriptCRCCheck { get; set; } = true;
        public static Dictionary<string, int> scripts => s_Scripts;

        public static void RegisterBehaviour(string name, int channel)
        {
            s_Scripts[name] = channel;
        }
    }

    // Transform sync components: their objects are shared in this process, so there is nothing to send.
    public class NetworkTransform : NetworkBehaviour
    {
    }

    public class NetworkTransformChild : NetworkBehaviour
    {
        public Transform target { get; set; }
        public float sendInterval { get; set; } = 0.1f;
    }
}
