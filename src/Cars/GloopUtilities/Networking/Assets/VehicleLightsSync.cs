/*
 * Shares a vehicle's light states between network clients. Once the injected lights controller is
 * ready, every NetUpdate turns each light group in the descriptor into a bool array of enabled
 * flags. It tags that array with the vehicle's network id and sends it to the server, which relays
 * it by RPC. A client without authority then finds the vehicle by that id, parents this object
 * under it and adjusts light culling masks. It then enables the matching lights and writes one
 * shader float per group to the vehicle's skinned mesh. CheckLights watches the first fog,
 * full-beam and dipped-beam light and raises events only when one of them changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Simu_mp;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

public class VehicleLightsSync : NetAuthorityBehaviour
{
    public VehicleLightsDescriptor descriptor;

    /// <summary>
    /// Reused snapshot: its arrays are replaced on each update, while instanceId is filled only
    /// once.
    /// </summary>
    private SyncLights lightsStatus;

    /// <summary>
    /// Last known state of the first light in each of these three groups, starting off, which
    /// CheckLights compares against so events fire only on a change.
    /// </summary>
    private Dictionary<DataBusKey, bool> _lightsEnabled = new Dictionary<DataBusKey, bool>()
        {
            {DataBusKey.BeamLights, false},
            {DataBusKey.FullBeamLights, false},
            {DataBusKey.FrontFogLights, false},
        };

    /// <summary>
    /// Raised from CheckLights on clients that receive the RPC.
    /// </summary>
    public event Action<DataBusObject> OnDipLights;
    public event Action<DataBusObject> OnBeamLights;
    public event Action<DataBusObject> OnFrontFogLights;

    private MaterialPropertyBlock _block;
    /// <summary>
    /// Assigned only in LoadMaterialsAndSetParent, so it is set only on receiving clients.
    /// </summary>
    private SkinnedMeshRenderer _meshRenderer;

    [Inject] private IVehicleLightsController lightsController;

    protected override void NetStart()
    {
        lightsStatus = new SyncLights();
        _block = new MaterialPropertyBlock();
    }

    protected override void NetUpdate()
    {
        // Nothing is sent until the lights controller reports ready.
        if (!lightsController.IsReady) return;

        FindNetID();

        lightsStatus.PositionLights = DescriptorListToBoolList(descriptor.PositionLights);
        lightsStatus.BeamLights = DescriptorListToBoolList(descriptor.BeamLights);
        lightsStatus.FullBeamLights = DescriptorListToBoolList(descriptor.FullBeamLights);
        lightsStatus.RearFogLights = DescriptorListToBoolList(descriptor.RearFogLights);
        lightsStatus.FrontFogLights = DescriptorListToBoolList(descriptor.FrontFogLights);
        lightsStatus.LeftBlinkerLights = DescriptorListToBoolList(descriptor.LeftBlinkerLights);
        lightsStatus.RightBlinkerLights = DescriptorListToBoolList(descriptor.RightBlinkerLights);
        lightsStatus.RearGearLights = DescriptorListToBoolList(descriptor.RearGearLights);
        lightsStatus.BrakeLights = DescriptorListToBoolList(descriptor.BrakeLights);
        lightsStatus.RearEmergencyLights = DescriptorListToBoolList(descriptor.RearEmergencyLights);
        lightsStatus.RotatingLights = DescriptorListToBoolList(descriptor.RotatingLights);

        // The full state is sent on every update, whether or not anything changed.
        CmdSendLights(lightsStatus);
    }

    [Command(channel = 2)]
    private void CmdSendLights(SyncLights fullStatus)
    {
        // Runs on the server and only relays the state to clients.
        RpcReceiveLights(fullStatus);
    }

    [ClientRpc(channel = 2)]
    private void RpcReceiveLights(SyncLights fullStatus)
    {
        // The authority client already shows these lights, so it skips them.
        if (hasAuthority)
            return;

        // Must run before ApplyLightStatus, because it sets the _meshRenderer that ApplyLight
        // writes to.
        LoadMaterialsAndSetParent(fullStatus);
        ApplyLightStatus(fullStatus);
    }

    private void ApplyLightStatus(SyncLights status)
    {
        CheckLights(status);
        ApplyLight(descriptor.PositionLights, status.PositionLights, VehicleLight.ShaderKeys.Position);
        ApplyLight(descriptor.BeamLights, status.BeamLights, VehicleLight.ShaderKeys.DippedBeam);
        ApplyLight(descriptor.FullBeamLights, status.FullBeamLights, VehicleLight.ShaderKeys.FullBeam);
        ApplyLight(descriptor.RearFogLights, status.RearFogLights, VehicleLight.ShaderKeys.RearFog);
        ApplyLight(descriptor.FrontFogLights, status.FrontFogLights, VehicleLight.ShaderKeys.FrontFog);
        ApplyLight(descriptor.LeftBlinkerLights, status.LeftBlinkerLights, VehicleLight.ShaderKeys.LeftBlinker);
        ApplyLight(descriptor.RightBlinkerLights, status.RightBlinkerLights, VehicleLight.ShaderKeys.RightBlinker);
        ApplyLight(descriptor.RearGearLights, status.RearGearLights, VehicleLight.ShaderKeys.RearGear);
        ApplyLight(descriptor.BrakeLights, status.BrakeLights, VehicleLight.ShaderKeys.Brake);
        ApplyLight(descriptor.RearEmergencyLights, status.RearEmergencyLights, VehicleLight.ShaderKeys.Emergency);
        ApplyLight(descriptor.RotatingLights, status.RotatingLights, VehicleLight.ShaderKeys.Rotative);
    }

    private void CheckLights(SyncLights status)
    {
        // Only element 0 is compared. If the stored fog state is false and [true, false] arrives,
        // the stored state becomes true and OnFrontFogLights gets true, and a repeat of the same
        // status raises nothing.
        if (status.FrontFogLights != null && status.FrontFogLights.Any())
            if (!status.FrontFogLights[0].Equals(_lightsEnabled[DataBusKey.FrontFogLights]))
            {
                _lightsEnabled[DataBusKey.FrontFogLights] = status.FrontFogLights[0];
                if (OnFrontFogLights.IsNotNull())
                    OnFrontFogLights(new DataBusObject(DataBusKey.FrontFogLights, _lightsEnabled[DataBusKey.FrontFogLights]));
            }

        if (status.FullBeamLights != null && status.FullBeamLights.Any())
            if (!status.FullBeamLights[0].Equals(_lightsEnabled[DataBusKey.FullBeamLights]))
            {
                _lightsEnabled[DataBusKey.FullBeamLights] = status.FullBeamLights[0];
                // Full-beam changes are reported through OnBeamLights under the FullBeamLights
                // key.
                if (OnBeamLights.IsNotNull())
                    OnBeamLights(new DataBusObject(DataBusKey.FullBeamLights, _lightsEnabled[DataBusKey.FullBeamLights]));
            }

        if (status.BeamLights != null && status.BeamLights.Any())
            if (!status.BeamLights[0].Equals(_lightsEnabled[DataBusKey.BeamLights]))
            {
                _lightsEnabled[DataBusKey.BeamLights] = status.BeamLights[0];
                // Changes in the BeamLights group are reported through OnDipLights.
                if (OnDipLights.IsNotNull())
                    OnDipLights(new DataBusObject(DataBusKey.BeamLights, _lightsEnabled[DataBusKey.BeamLights]));
            }
    }

    private void ApplyLight(Light[] lights, bool[] status, string keyForShader)
    {
        // The loop runs over the received array and matches each entry to the local descriptor
        // light with the same index.
        for (int i = 0; i < status.Length; i++)
        {
            lights[i].enabled = status[i];
        }

        // The shader gets one value per group, taken from the first entry: 1 when on, 0 when off.
        // Empty groups leave the block untouched.
        if (status.Length < 1 || _block.IsNull())
            return;

        // Reads the existing block first so properties set for other groups stay in place.
        _meshRenderer.GetPropertyBlock(_block);
        _block.SetFloat(keyForShader, status[0] ? 1 : 0);
        _meshRenderer.SetPropertyBlock(_block);
    }

    private bool[] DescriptorListToBoolList(Light[] lights)
    {
        // One entry per light, in descriptor order, so receivers can match the entries by index.
        var toSend = new bool[lights.Length];
        for (int i = 0; i < lights.Length; i++)
            toSend[i] = lights[i].enabled;
        return toSend;
    }

    private void FindNetID()
    {
        // The id is fetched from the vehicle's NetworkIdentity only while the snapshot's id is
        // unset or empty, and is then reused for later sends.
        if (lightsStatus.instanceId.IsNull() || lightsStatus.instanceId.IsEmpty())
            lightsStatus.instanceId = descriptor.Vehicle.GetComponent<NetworkIdentity>().netId;
    }

    /// <summary>
    /// Payload of the command and RPC: the vehicle's network id plus one enabled flag per light in
    /// each group.
    /// </summary>
    private struct SyncLights
    {
        public NetworkInstanceId instanceId;
        public bool[] PositionLights;
        public bool[] BeamLights;
        public bool[] FullBeamLights;
        public bool[] RearFogLights;
        public bool[] FrontFogLights;
        public bool[] LeftBlinkerLights;
        public bool[] RightBlinkerLights;
        public bool[] RearGearLights;
        public bool[] BrakeLights;
        public bool[] RearEmergencyLights;
        public bool[] RotatingLights;
    }

    private void LoadMaterialsAndSetParent(SyncLights fullStatus)
    {
        // Looks up the vehicle by network id on every RPC, and its main skinned mesh becomes the
        // target of the shader values.
        _meshRenderer = ClientScene.FindLocalObject(fullStatus.instanceId).GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
        // Parents this object under the vehicle so the lights follow it.
        transform.parent = ClientScene.FindLocalObject(fullStatus.instanceId).transform;
        foreach (var l in GetComponentsInChildren<Light>(true))
        {
            // Only lights whose mask is exactly the single layer named G_UserVehicle are switched
            // to the Default layer; a mask with any other bit set is left alone.
            if (l.cullingMask == (1 << UnityEngine.LayerMask.NameToLayer("G_UserVehicle")))
            {
                l.cullingMask = 1 << UnityEngine.LayerMask.NameToLayer("Default");
            }
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        // The behaviour is added whenever the object has a VehicleLightsDescriptor.
        return GetComponent<VehicleLightsDescriptor>().IsNotNull();
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleLightsDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }

    public override void OnNetworkDestroy()
    {
        if (_block.IsNotNull())
        {
            _block.Clear();
            _block = null;
        }

        // The dictionary is cleared and dropped, so CheckLights must not run after destruction.
        if (_lightsEnabled.IsNotNull())
        {
            _lightsEnabled.Clear();
            _lightsEnabled = null;
        }
    }
}
