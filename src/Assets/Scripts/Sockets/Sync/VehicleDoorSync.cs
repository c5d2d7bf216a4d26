/*
 * Keeps remote copies of a vehicle's doors from animating on their own. Each NetUpdate sends a
 * command to the server, which relays it as an RPC to clients, and clients without authority then
 * disable the animator of every door in the DoorsHandler. AddBehaviourToGameObject fills that
 * handler reference and networks every child whose name contains "Door_0" under each door
 * animator, so RpcSwitchOff depends on that step having run.
 */
using UnityEngine;
using UnityEngine.Networking;

public class VehicleDoorSync : NetAuthorityBehaviour {
    public DoorsHandler descriptor;

    protected override void NetUpdate () {
        CallCmdBroadcastSwitchOff();
    }

    [Command(channel = 2)]
    void CmdBroadcastSwitchOff () {
        CallRpcSwitchOff();
    }
    [ClientRpc(channel = 2)]
	void RpcSwitchOff () {
        // The authoritative client keeps its animators running, and only the other clients freeze
        // theirs.
        if (this.hasAuthority)
            return;
        foreach (var door in descriptor.doorsDescritors) {
            door.animator.enabled = false;
        }
    }
    protected override bool ShouldAddBehaviour () {
        return GetComponent<DoorsHandler>().IsNotNull();
    }
    protected override void AddBehaviourToGameObject () {
        var descriptor = GetComponent<DoorsHandler>();
        this.descriptor = descriptor;
        foreach (var door in descriptor.doorsDescritors) {
            var touch = TransformUtils.FindAllChildsByPartialName(door.animator.transform, "Door_0");
            foreach(var t in touch) {
                NetGameObjectUtils.AddNetChild(gameObject, t.gameObject, true);
            }
        }
    }
    protected override void DefaultConfiguration() {
        // Unlike the triangle and bellows syncs, this component is not destroyed and only sets its
        // send rate to 1.
        sendRate = 1;
    }

	#region CustomMonoBehaviour
	void UNetVersion () {}
#pragma warning disable 114
	static int kCmdCmdBroadcastSwitchOff;
	static int kRpcRpcSwitchOff;
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
		bool flag = false;
		bool result = base.OnSerialize(writer, forceAll) || flag;
		return result;
	}
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
		base.OnDeserialize(reader, initialState);
	}

	protected static void InvokeCmdCmdBroadcastSwitchOff (NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkServer.active) {
			Debug.LogError("Command CmdBroadcastSwitchOff called on client.");
			return;
		}
		((VehicleDoorSync)obj).CmdBroadcastSwitchOff();
	}
	public void CallCmdBroadcastSwitchOff () {
		if (!NetworkClient.active) {
			Debug.LogError("Command function CmdBroadcastSwitchOff called on server.");
			return;
		}
		// On a host the command body runs directly and no message is sent.
		if (isServer) {
			CmdBroadcastSwitchOff();
			return;
		}
		// The message holds two short header values, then the command id, then this object's
		// netId. The id must equal the one registered in the static constructor, or
		// InvokeCmdCmdBroadcastSwitchOff is not found.
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)5);
		writer.WritePackedUInt32((uint)kCmdCmdBroadcastSwitchOff);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(writer, 2, "CmdBroadcastSwitchOff");
	}
	protected static void InvokeRpcRpcSwitchOff (NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkClient.active) {
			Debug.LogError("RPC RpcSwitchOff called on server.");
			return;
		}
		((VehicleDoorSync)obj).RpcSwitchOff();
	}
	public void CallRpcSwitchOff () {
		if (!NetworkServer.active) {
			Debug.LogError("RPC Function RpcSwitchOff called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)2);
		writer.WritePackedUInt32((uint)kRpcRpcSwitchOff);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(writer, 2, "RpcSwitchOff");
	}
	static VehicleDoorSync () {
		// Each id is registered with its dispatcher under this type, and client and server must
		// use the same id for a message to reach its handler.
		kCmdCmdBroadcastSwitchOff = 1078908303;
		NetworkBehaviour.RegisterCommandDelegate(typeof(VehicleDoorSync), kCmdCmdBroadcastSwitchOff, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdBroadcastSwitchOff));
		kRpcRpcSwitchOff = -773321936;
		NetworkBehaviour.RegisterRpcDelegate(typeof(VehicleDoorSync), kRpcRpcSwitchOff, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSwitchOff));
		NetworkCRC.RegisterBehaviour("VehicleDoorSync", 0);
	}
#pragma warning restore 114
	#endregion
}
