/*
 * Replays the user vehicle's lights from recorded frames of booleans, one boolean per light group.
 * Loading reads a vehicle id and a per-frame length, then indexed frames until a -1 index. It
 * attaches this object to the matching graphic vehicle, waiting for the replay service's event if
 * the graphic vehicle list is not yet available. Each Play toggles Unity Light components and the
 * matching shader floats on the attached mesh, and raises at most one headlight event for other
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        [Inject]
        private ISceneReplayService replayService;
        
        private VehicleLightsDescriptor descriptor;
        private int length;
        private int vehicleId;

        private MaterialPropertyBlock _block;
        private SkinnedMeshRenderer _meshRenderer;

        /// <summary>
        /// Raised from CheckLights; at most one of these three events fires per Play, chosen by
        /// priority.
        /// </summary>
        public event Action<DataBusObject> OnDipLights;
        public event Action<DataBusObject> OnBeamLights;
        public event Action<DataBusObject> OnFrontFogLights;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleLightsDescriptor>();
            _block = new MaterialPropertyBlock();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // The header is an Int32 vehicle id followed by an Int16 count of booleans per frame.
            vehicleId = reader.ReadInt32();
            length = reader.ReadInt16();
        }

        /// <summary>
        /// After the header the stream holds repeated pairs of an Int32 frame index and a frame of
        /// length booleans, ended by an index of -1. For example, indices 0, 6, 12, -1 add three
        /// frames.
        /// </summary>
        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            
            // Attachment is requested straight after the header because vehicleId is needed to
            // find the vehicle.
            GraphicVehicleReady();
            
            int index = reader.ReadInt32();
            while (index != -1)
            {
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(index, data);
                index = reader.ReadInt32();
            }
            
            // Closes the timeline at lastIndex once all frames have been added.
            RecordData.FinishTimeline(lastIndex);
        }

        private void GraphicVehicleReady()
        {
            // If the graphic vehicle list is null, this waits for the replay service's event;
            // otherwise it attaches immediately.
            if (ObjectUtil.IsNull(replayService.GraphicVehicles))
                replayService.OnGraphicVehicleReplay += OnGraphicVehicleReplay;
            else AttachToGraphicVehicle();
        }

        private void OnGraphicVehicleReplay()
        {
            // Unsubscribes first so the attachment runs once even if the event fires again.
            replayService.OnGraphicVehicleReplay -= OnGraphicVehicleReplay;
            AttachToGraphicVehicle();
        }

        private void AttachToGraphicVehicle()
        {
            var graphicVehicles = replayService.GraphicVehicles;
            // Matches on the registry instance id read from the header.
            var go = graphicVehicles.Find(s => s.GetComponent<RegistrableIdentity>().InstanceID.Equals(vehicleId));
            if (ObjectUtil.IsNull(go))
            {
                // If no graphic vehicle matches, the object carrying a PIDescriptor is used
                // instead.
                go = FindObjectOfType<PIDescriptor>().gameObject;
            }
             
            _meshRenderer = go.GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
            // Parents this object to the vehicle with zero local offset and rotation so that it
            // follows the vehicle.
            transform.parent = go.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        protected override void DoDestroy()
        {
            // Drops all subscribers so that listeners are not kept after destroy.
            OnFrontFogLights = null;
            OnBeamLights = null;
            OnDipLights = null;
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);
            CheckLights(data.Status);
            // Status slots are fixed: 0 position, 1 dipped beam, 2 full beam, 3 rear fog, 4 front
            // fog, 5 and 6 blinkers, 7 rear gear, 8 brake, 9 emergency, 10 rotating. A frame
            // shorter than a slot leaves that group unchanged.
            ApplyLight(descriptor.PositionLights, data, 0, VehicleLight.ShaderKeys.Position);
            ApplyLight(descriptor.BeamLights, data, 1, VehicleLight.ShaderKeys.DippedBeam);
            ApplyLight(descriptor.FullBeamLights, data, 2, VehicleLight.ShaderKeys.FullBeam);
            ApplyLight(descriptor.RearFogLights, data, 3, VehicleLight.ShaderKeys.RearFog);
            ApplyLight(descriptor.FrontFogLights, data, 4, VehicleLight.ShaderKeys.FrontFog);
            ApplyLight(descriptor.LeftBlinkerLights, data, 5, VehicleLight.ShaderKeys.LeftBlinker);
            ApplyLight(descriptor.RightBlinkerLights, data, 6, VehicleLight.ShaderKeys.RightBlinker);
            ApplyLight(descriptor.RearGearLights, data, 7, VehicleLight.ShaderKeys.RearGear);
            ApplyLight(descriptor.BrakeLights, data, 8, VehicleLight.ShaderKeys.Brake);
            ApplyLight(descriptor.RearEmergencyLights, data, 9, VehicleLight.ShaderKeys.Emergency);
            ApplyLight(descriptor.RotatingLights, data, 10, VehicleLight.ShaderKeys.Rotative);
        }

        /// <summary>
        /// Priority is front fog (slot 4), then full beam (2), then dipped beam (1). A set flag
        /// stops the search only if its event has listeners; otherwise the next flag is tried. For
        /// example, with slots 1 and 2 set and both events subscribed, only OnBeamLights fires,
        /// with FullBeamLights true. status needs at least five entries.
        /// </summary>
        private void CheckLights(List<bool> status)
        {
            if (status[4].Equals(true))
            {
                if (ObjectUtil.IsNotNull(OnFrontFogLights))
                {
                    OnFrontFogLights(
                        new DataBusObject(DataBusKey.FrontFogLights, true));
            
                    return;
                }
            }

            if (status[2].Equals(true))
            {
                if (ObjectUtil.IsNotNull(OnBeamLights))
                {
                    OnBeamLights(
                        new DataBusObject(DataBusKey.FullBeamLights, true));
            
                    return;
                }
            }
            if (status[1].Equals(true))
            {
                if (ObjectUtil.IsNotNull(OnDipLights))
                {
                    OnDipLights(
                        new DataBusObject(DataBusKey.BeamLights, true));
            
                    return;
                }
            }

            // Reached only when no higher-priority event fired, in which case front fog is
            // reported off.
            if (ObjectUtil.IsNotNull(OnFrontFogLights))
            {
                OnFrontFogLights(
                    new DataBusObject(DataBusKey.FrontFogLights, false));
            }
        }

        private void ApplyLight(Light[] lights, ReplayMultipleBoolData data, int index, string keyForShader)
        {
            // Skipped when the group has no lights or the frame has no entry at this slot.
            if (lights.Any() && data.Status.Count > index)
            {
                var status = data.Status[index];
                foreach (var light in lights)
                {
                    light.enabled = status;
                }

                // Before AttachToGraphicVehicle sets the renderer, only the Light components
                // change.
                if (ObjectUtil.IsNull(_meshRenderer) || ObjectUtil.IsNull(_block))
                    return;
                
                // The block is read first so that the other light and glass floats already on the
                // mesh are kept.
                _meshRenderer.GetPropertyBlock(_block);
                _block.SetFloat(keyForShader, status? 1 : 0);
                _meshRenderer.SetPropertyBlock(_block);
            }
        }
    }
}
