/*
 * Mirrors which optional objects of a vehicle are active, from the client with authority to the
 * others. The owner flattens every descriptor's active flags, in list order, into one bool array.
 * It sends the array to the server by command, and the server relays it by RPC. Other clients
 * apply it in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using Simu_mp;
using UnityEngine;
using UnityEngine.Networking;

public class VehicleOptionalSync : NetAuthorityBehaviour
{
    [System.Serializable]
    public struct OptionalSync
    {
        [SerializeField] public OptionalGameObjectsDescriptor descriptor;

        public OptionalSync(OptionalGameObjectsDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }
    }

    public List<OptionalSync> descriptorsToSync = new List<OptionalSync>();
    /// <summary>
    /// One flag per optional object across all descriptors, in descriptor then object order; two
    /// descriptors holding 3 and 2 objects give 5 flags.
    /// </summary>
    private List<bool> currentStatus;

    protected override void NetStart()
    {
        currentStatus = new List<bool>();

        foreach (var descr in descriptorsToSync)
        {
            for (int i = 0; i < descr.descriptor.optionalGameObjects.Count; i++)
            {
                currentStatus.Add(false);
            }
        }
    }

    protected override void NetUpdate()
    {
        // Skips updates until NetStart has sized the list.
        if (currentStatus.IsNull())
            return;

        int i = 0;
        foreach (var descr in descriptorsToSync)
        {
            foreach (var o in descr.descriptor.optionalGameObjects)
            {
                currentStatus[i++] = o.activeInHierarchy;
            }
        }

        CmdBroadcastStatus(currentStatus.ToArray());
    }

    [Command(channel = 2)]
    private void CmdBroadcastStatus(bool[] status)
    {
        RpcSetStatus(status);
    }

    [ClientRpc(channel = 2)]
    private void RpcSetStatus(bool[] status)
    {
        // The client with authority produced this array, so it skips applying it.
        if (hasAuthority)
            return;

        int i = 0;
        foreach (var descr in descriptorsToSync)
        {
            foreach (var o in descr.descriptor.optionalGameObjects)
            {
                // Index order must match the sender's flattening, so both sides need the same
                // descriptors and objects in the same order.
                o.SetActive(status[i++]);
            }
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return GetComponent<OptionalGameObjectsDescriptor>().IsNotNull();
    }

    protected override void AddBehaviourToGameObject()
    {
        var descriptors = GetComponents<OptionalGameObjectsDescriptor>();
        foreach (var optionalGameObjectsDescriptor in descriptors)
        {
            descriptorsToSync.Add(new OptionalSync(optionalGameObjectsDescriptor));
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
