/*
 * Keeps a vehicle's glass shader values (breakage, mud and rain) matched across the network. On
 * the instance with authority, each NetUpdate reads six floats from the main skinned mesh's
 * property block into currentGlassStatus and compares them with glassStatus, the snapshot last
 * sent. If any value differs, the snapshot goes to the server as a command, the server relays it
 * to clients by RPC, and each other client writes the values into its own renderer's property
 * block. NetStart must run first, because it creates both snapshots and the block.
 */
using Simu_mp;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Networking;

public class VehicleGlassSync : NetAuthorityBehaviour
{
    public VehicleMeshDescriptor descriptor;

    /// <summary>
    /// Baseline of the values last sent; a new command goes out only when a freshly read value
    /// differs from it.
    /// </summary>
    private SyncGlass glassStatus;
    /// <summary>
    /// Scratch snapshot that CurrentStatus refills from the property block on every authority
    /// update.
    /// </summary>
    private SyncGlass currentGlassStatus;

    private SkinnedMeshRenderer _meshRenderer;
    private MaterialPropertyBlock _block;

    private WindshieldManager _windshieldManagers;

    protected override void NetStart()
    {
        glassStatus = new SyncGlass();
        currentGlassStatus = new SyncGlass();

        // Without a main skinned mesh, _meshRenderer and _block stay null, so NetUpdate returns
        // early and ApplyGlassStatus does nothing.
        if (descriptor.mainSkinnedMesh)
        {
            _meshRenderer = descriptor.mainSkinnedMesh;
            _block = new MaterialPropertyBlock();
            _windshieldManagers = GetComponentInChildren<WindshieldManager>();
            if (_windshieldManagers)
                _windshieldManagers.Init(gameObject);
            else
                Debug.Log("No existe windshieldManager en la simulación. Puede ser causa de configuración del prefab que no esté metido en pi.");
        }
        else
            Debug.LogWarning(nameof(VehicleGlassSync), descriptor);
    }

    public override void OnNetworkDestroy()
    {
        // The block exists only if NetStart found a main skinned mesh.
        if (_block.IsNotNull())
        {
            _block.Clear();
            _block = null;
        }
    }

    private void CurrentStatus()
    {
        // Copies the renderer's current block into _block first, so the reads reflect whatever
        // other code has set on the renderer.
        _meshRenderer.GetPropertyBlock(_block);

        currentGlassStatus.brokenValue = _block.GetFloat(JALTALORGlassHelper.BROKEN_GLASS_SHADER_PROPERTY);
        currentGlassStatus.customBrokenValue = _block.GetFloat(CustomGlassHelper.BROKEN_GLASS_SHADER_PROPERTY);
        currentGlassStatus.mudValue = _block.GetFloat(GlassHelper.MudGlassShaderProperty);
        currentGlassStatus.rainRefractionIntensity = _block.GetFloat(JALTALORGlassHelper.RAIN_REFRACTION_INTENSITY);
        currentGlassStatus.staticRainIntensity = _block.GetFloat(GlassHelper.StaticRainIntensityShaderProperty);
        currentGlassStatus.rainDropIntensity = _block.GetFloat(CustomGlassHelper.RAIN_DROP_INTENSITY);
    }

    private bool EqualStatus()
    {
        // Floats are compared exactly, so any change, however small, causes a send.
        bool equalBrokenValue = currentGlassStatus.brokenValue.Equals(glassStatus.brokenValue);
        bool customBrokenEqual = currentGlassStatus.customBrokenValue.Equals(glassStatus.customBrokenValue);
        bool equalMudValue = currentGlassStatus.mudValue.Equals(glassStatus.mudValue);
        bool equalRainRefraction = currentGlassStatus.rainRefractionIntensity.Equals(glassStatus.rainRefractionIntensity);
        bool equalStaticRain = currentGlassStatus.staticRainIntensity.Equals(glassStatus.staticRainIntensity);
        bool equalRainDrop = currentGlassStatus.rainDropIntensity.Equals(glassStatus.rainDropIntensity);

        return equalBrokenValue && customBrokenEqual && equalMudValue && equalRainRefraction && equalStaticRain & equalRainDrop;
    }

    protected override void NetUpdate()
    {
        // Only the authority instance reads and sends, and the null checks cover a descriptor that
        // had no main mesh.
        if (!hasAuthority || _meshRenderer.IsNull() || _block.IsNull())
            return;

        CurrentStatus();

        if (!EqualStatus())
        {
            CmdSendGlass(currentGlassStatus);
            // The values just sent become the new baseline, so the next command waits for another
            // change.
            glassStatus.brokenValue = currentGlassStatus.brokenValue;
            glassStatus.customBrokenValue = currentGlassStatus.customBrokenValue;
            glassStatus.mudValue = currentGlassStatus.mudValue;
            glassStatus.rainRefractionIntensity = currentGlassStatus.rainRefractionIntensity;
            glassStatus.staticRainIntensity = currentGlassStatus.staticRainIntensity;
            glassStatus.rainDropIntensity = currentGlassStatus.rainDropIntensity;
        }
    }

    [Command(channel = 2)]
    private void CmdSendGlass(SyncGlass fullStatus)
    {
        // Runs on the server and only relays the snapshot to clients.
        RpcReceiveGlass(fullStatus);
    }

    [ClientRpc(channel = 2)]
    private void RpcReceiveGlass(SyncGlass fullStatus)
    {
        // The authority client already shows these values on its renderer, so it skips reapplying
        // them.
        if (hasAuthority)
            return;
        ApplyGlassStatus(fullStatus);
    }

    private void ApplyGlassStatus(SyncGlass status)
    {
        if (_meshRenderer.IsNull())
            return;

        // Reads the existing block first so its other properties are kept and only the six glass
        // floats are overwritten.
        _meshRenderer.GetPropertyBlock(_block);

        _block.SetFloat(JALTALORGlassHelper.BROKEN_GLASS_SHADER_PROPERTY, status.brokenValue);
        _block.SetFloat(CustomGlassHelper.BROKEN_GLASS_SHADER_PROPERTY, status.customBrokenValue);
        _block.SetFloat(GlassHelper.MudGlassShaderProperty, status.mudValue);
        _block.SetFloat(JALTALORGlassHelper.RAIN_REFRACTION_INTENSITY, status.rainRefractionIntensity);
        _block.SetFloat(GlassHelper.StaticRainIntensityShaderProperty, status.staticRainIntensity);
        _block.SetFloat(CustomGlassHelper.RAIN_DROP_INTENSITY, status.rainDropIntensity);

        _meshRenderer.SetPropertyBlock(_block);
    }

    /// <summary>
    /// Payload of the command and the RPC, with one float per glass shader property.
    /// </summary>
    private struct SyncGlass
    {
        public float brokenValue;
        public float mudValue;
        public float rainRefractionIntensity;
        public float staticRainIntensity;
        public float rainDropIntensity;
        internal float customBrokenValue;
    }

    protected override bool ShouldAddBehaviour()
    {
        var meshDescriptor = GetComponent<VehicleMeshDescriptor>();
        // The behaviour is added only when the object has a VehicleMeshDescriptor and
        // WindshieldManager returns a glass material for its main skinned mesh.
        return (meshDescriptor.IsNotNull() && WindshieldManager.GetGlassMaterial(meshDescriptor.mainSkinnedMesh).IsNotNull());
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleMeshDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }
}
