using TellaDor.Services.Registry;
using UnityEngine;
using UnityEngine.Networking;

// Keeps a networked object attached to the same vehicle on the instructor station as on the simulator: the
// authority sends the GUID of the registered vehicle it hangs from, and the other side parents the object to the
// network-registered object of that GUID (the network counterpart of ReplayAttachToGraphicVehicleRecorder/Player,
// which is why ReplayPlayerController strips it from replayed objects).
public class AttachToVehicleGraphicSync : NetAuthorityBehaviour
{
    private string attachedGuid;

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(FindVehicleIdentity());
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    protected override void NetUpdate()
    {
        if (!hasAuthority)
            return;

        RegistrableIdentity vehicle = FindVehicleIdentity();
        if (ObjectUtil.IsNull(vehicle) || vehicle.GUID == attachedGuid)
            return;

        attachedGuid = vehicle.GUID;
        CmdBroadcastVehicle(attachedGuid);
    }

    [Command(channel = NetworkChannels.Important)]
    private void CmdBroadcastVehicle(string vehicleGuid)
    {
        RpcAttachToVehicle(vehicleGuid);
    }

    [ClientRpc(channel = NetworkChannels.Important)]
    private void RpcAttachToVehicle(string vehicleGuid)
    {
        if (hasAuthority || vehicleGuid == attachedGuid)
            return;

        GameObject vehicle = RegistryService.GetRegistry().GetGameObjectByGUID(vehicleGuid, RegistryType.Network);
        if (ObjectUtil.IsNull(vehicle))
            return;

        attachedGuid = vehicleGuid;
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicle.transform, transform);
    }

    // The registered object above this one in the hierarchy.
    private RegistrableIdentity FindVehicleIdentity()
    {
        return transform.parent == null ? null : transform.parent.GetComponentInParent<RegistrableIdentity>();
    }
}
