/*
 * Records and replays two glass states of the user vehicle's main skinned mesh, broken and muddy,
 * through its material property block. The recorder reads shader floats on each check, builds a
 * data pair and writes it only when the pair differs from the last one written. The player looks
 * up the pair for a frame index and writes 1 or 0 back into the shader properties, setting both
 * candidate broken-glass properties from the same flag. The recorder decides which broken-glass
 * property to read only once the vehicle service reports the vehicle ready.
 */
using System;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Plays back glass state per frame; InitPlayer must run before Play so that descriptor and
    /// _block exist.
    /// </summary>
    public class ReplayUserVehicleGlassPlayer : ReplayBasePlayer<ReplayUserVehicleGlassData>
    {
        private ReplayUserVehicleGlassData data;
        private VehicleMeshDescriptor descriptor;
        private MaterialPropertyBlock _block;
        private string _brokenGlass = "";

        [Inject] private IVehicleService vehicleService;
        private WindshieldManager _windshieldManager;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
            data = new ReplayUserVehicleGlassData();
            _block = new MaterialPropertyBlock();
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            _windshieldManager = FindObjectOfType<WindshieldManager>();
            // The windshield manager is optional: when none is found, a log message is written and
            // replay continues without it.
            if (_windshieldManager) _windshieldManager.Init(gameObject);
            else Debug.Log("No existe windshieldManager en la simulación. Puede ser causa de configuración del prefab que no esté metido en replay.");
            // OnVehicleReady runs when the vehicle service signals the vehicle is ready,
            // re-reading the mesh's property block at that point.
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            if (descriptor.mainSkinnedMesh)
            {
                descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
                // The property is chosen by the global EnabledAmplify flag: the custom glass
                // helper's property when set, otherwise the other helper's property.
                _brokenGlass = WindshieldManager.EnabledAmplify ? CustomGlassHelper.BROKEN_GLASS_SHADER_PROPERTY : JALTALORGlassHelper.BROKEN_GLASS_SHADER_PROPERTY;
            }
            else
            {
                Debug.LogWarning("ReplayUserVehicleGlass", descriptor);
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Nothing to do 
        }

        public override void Play(int index)
        {
            // Returns early if InitPlayer has not yet created the block.
            if (ObjectUtil.IsNull(_block))
                return;
            
            data = RecordData.Get(index);
            
            // Both broken-glass properties receive the same flag, so playback does not depend on
            // which one the recorder sampled; true writes 1 and false writes 0.
            SetGlassStatusForProperty(CustomGlassHelper.BROKEN_GLASS_SHADER_PROPERTY, data.Broken);
            SetGlassStatusForProperty(JALTALORGlassHelper.BROKEN_GLASS_SHADER_PROPERTY, data.Broken);
            SetGlassStatusForProperty(GlassHelper.MudGlassShaderProperty, data.Mud);
        }

        private void SetGlassStatusForProperty(string property, bool set)
        {
            // The renderer's current block is read first so that setting one float keeps the other
            // overrides already on the mesh, then the block is written back.
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            _block.SetFloat(property, set? 1 : 0);
            descriptor.mainSkinnedMesh.SetPropertyBlock(_block);
        }
    }

    /// <summary>
    /// Samples the glass flags and writes a frame only when they change; nextData is built in
    /// HasToRecord and consumed in DoRecord.
    /// </summary>
    public class ReplayUserVehicleGlassRecorder : ReplayBaseRecorder
    {
        private ReplayUserVehicleGlassData data;
        private VehicleMeshDescriptor descriptor;
        private ReplayUserVehicleGlassData nextData;
        private MaterialPropertyBlock _block;
        private string _brokenGlass = "";

        [Inject]
        private IVehicleService vehicleService;

        public override RecorderID ID => RecorderID.USERVEHICLE_GLASS;

        protected override void Init()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
            data = new ReplayUserVehicleGlassData();
            nextData = new ReplayUserVehicleGlassData();
            _block = new MaterialPropertyBlock();
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            if (descriptor.mainSkinnedMesh)
            {
                descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
                // Until this callback fires, _brokenGlass keeps its initial value, and HasToRecord
                // reads that property for the broken flag.
                _brokenGlass = WindshieldManager.EnabledAmplify ? CustomGlassHelper.BROKEN_GLASS_SHADER_PROPERTY : JALTALORGlassHelper.BROKEN_GLASS_SHADER_PROPERTY;
            }
            else
            {
                Debug.LogWarning("ReplayUserVehicleGlass", descriptor);
            }
        }

        protected override void WriteDefaultData()
        {
            // Nothing to do 
        }

        protected override void DoRecord()
        {
            // Makes the pair built by the latest HasToRecord the new baseline before writing it,
            // so the next comparison is against what was last stored.
            data = nextData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Samples both flags now. For example, a mud float of 0.7 gives Mud true, while
            // exactly 0.5 gives false.
            nextData = new ReplayUserVehicleGlassData(GetGlassStatusForProperty(_brokenGlass),
                GetGlassStatusForProperty(GlassHelper.MudGlassShaderProperty));

            // Recording happens only on change, as judged by the data type's Equals.
            return !data.Equals(nextData);
        }

        private bool GetGlassStatusForProperty(string property)
        {
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            // Values above 0.5 count as set, which matches the player writing 1 or 0.
            return _block != null && _block.GetFloat(property) > 0.5f;
        }

        public override bool ShouldAddRecorder()
        {
            var vehicleMeshDescriptor = GetComponent<VehicleMeshDescriptor>();
            // The recorder is added only when the object has a mesh descriptor and the windshield
            // manager finds a glass material on its main skinned mesh.
            return ObjectUtil.IsNotNull(vehicleMeshDescriptor) && ObjectUtil.IsNotNull(WindshieldManager.GetGlassMaterial(vehicleMeshDescriptor.mainSkinnedMesh));
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Rate is set after the base defaults so this value replaces theirs.
            Rate = 6;
        }
    }
}
