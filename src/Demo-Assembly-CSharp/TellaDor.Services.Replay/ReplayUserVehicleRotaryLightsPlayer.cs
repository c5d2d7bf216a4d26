/*
 * Plays back a vehicle's recorded rotary-light on/off state. LoadDefaultData reads the vehicle
 * instance id that the recorder wrote first. The first Play reparents the rotating lights into the
 * vehicle's container slots, and the vehicle and its Animator are fetched from the replay service.
 * Each Play then takes the boolean at that index and switches the Animator's RotateLights layer
 * between the "RotateLights" and "Idle" states.
 */
using UnityEngine;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using ReplayData = TellaDor.Services.Replay.DataTypes.ReplayBoolData;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleRotaryLightsPlayer : ReplayBasePlayer<ReplayData>
    {
        [Inject]
        private ISceneReplayService replayService;

        private VehicleLightsDescriptor vehicleLightsDescriptor;
        private int vehicleId;

        public override void InitPlayer()
        {
            vehicleLightsDescriptor = GetComponent<VehicleLightsDescriptor>();
        }
        
        public override void LoadDefaultData(BinaryReader reader)
        {
            // Reads the int that the recorder's DefaultData wrote ahead of its samples.
            vehicleId = reader.ReadInt32();
        }

        protected override void DoDestroy()
        {
           
        }

        private Animator _animator;
        GameObject vehicle;
        public override void Play(int index)
        {
            // placedLights is set as soon as positioning starts, so positioning runs once even
            // when the vehicle has no container descriptor.
            if (!placedLights)
                PositioningRotaryLights();

            // The vehicle and Animator are fetched again whenever ObjectUtil.IsNull reports the
            // cached vehicle as null.
            if (ObjectUtil.IsNull(vehicle))
            {
                vehicle = replayService.GetReplayObjectById(vehicleId);
                _animator = vehicle.GetComponent<Animator>();
            }

            ReplayData currentStatus = RecordData.Get(index);
            SetLocalAnimator(_animator.GetLayerIndex("RotateLights"), currentStatus); 
        }

        bool placedLights;

        /// <summary>
        /// A true status plays "RotateLights" and a false status plays "Idle", both on the
        /// RotateLights layer.
        /// </summary>
        private void SetLocalAnimator(int layer, ReplayData currentStatus)
        {
            if (currentStatus.Status)
                _animator.Play("RotateLights", _animator.GetLayerIndex("RotateLights"));
            else
                _animator.Play("Idle", _animator.GetLayerIndex("RotateLights"));
        }

        private void PositioningRotaryLights(){
            placedLights = true;
            GameObject vehicle = replayService.GetReplayObjectById(vehicleId);
            SelectionRotatingLightContainerDescriptor containerDescriptor = vehicle.GetComponent<SelectionRotatingLightContainerDescriptor>();
            if (ObjectUtil.IsNotNull(containerDescriptor))
            {
                // Light i is attached to container i with zero local position and rotation. The
                // loop follows the container count, so RotatingLights needs at least that many
                // entries.
                for (int i = 0; i < containerDescriptor.selectionRotatingLightContainers.Count; i++ )
                {
                    vehicleLightsDescriptor.RotatingLights[i].transform.SetParent( containerDescriptor.selectionRotatingLightContainers[i] );
                    vehicleLightsDescriptor.RotatingLights[i].transform.localPosition = Vector3.zero;
                    vehicleLightsDescriptor.RotatingLights[i].transform.localRotation = Quaternion.identity;
                }
            }
        }
    }
}
