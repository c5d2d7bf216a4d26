/*
 * Records a vehicle's rotary-light on/off state as a boolean and writes a value only when the
 * state changes. Init marks the recorder NotReady and waits for IVehicleLightsController to be
 * ready. Then it writes the vehicle's InstanceID, takes the vehicle's Animator and becomes Ready.
 * HasToRecord samples the Animator's RotateLights layer, and DoRecord writes the new value. The
 * recorder is added only when rotating lights exist, and it runs at Rate 8.
 */
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.Registry;
using ReplayData = TellaDor.Services.Replay.DataTypes.ReplayBoolData;
using Zenject;
using System.Linq;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleRotaryLightsRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID { get { return RecorderID.USERVEHICLE_ROTARYLIGHTS; } }

        [Inject] 
        private IVehicleLightsController _vehicleLights;

        private Animator _animator;
        private VehicleLightsDescriptor _vehicleLightsDescriptor;
        private ReplayData data;
        private ReplayData currentData;

        protected override void Init()
        {
            Status = RecordStatus.NotReady;
            _vehicleLightsDescriptor = GetComponent<VehicleLightsDescriptor>();
            // The Animator is not yet assigned here, so CurrentStatus returns false and both
            // baselines start as off.
            data = CurrentStatus();
            currentData = CurrentStatus();
            // When the controller is not ready, the handler unsubscribes itself before calling
            // DefaultData, so the header is written once.
            if (_vehicleLights.IsReady)
                DefaultData();
            else
                _vehicleLights.OnReady += OnVehicleLightsReady;
        }

        private ReplayData CurrentStatus()
        {
            if (ObjectUtil.IsNull(_animator))
                return new ReplayData(false);

            // True only while the current state on the RotateLights layer is named "RotateLights".
            // For example, Idle yields false.
            return new ReplayData(_animator.GetCurrentAnimatorStateInfo(_animator.GetLayerIndex( "RotateLights" )).IsName("RotateLights"));
        }

        void OnVehicleLightsReady(){
            _vehicleLights.OnReady -= OnVehicleLightsReady;
            DefaultData();
        }

        void DefaultData(){
            var vehicleId = _vehicleLightsDescriptor.Vehicle.GetComponent<RegistrableIdentity>().InstanceID;
            // This id must be the first value written, because the player reads it back with
            // ReadInt32 in LoadDefaultData.
            Writer.Write(vehicleId);
            _animator = _vehicleLightsDescriptor.Vehicle.gameObject.GetComponent<Animator>();
            Status = RecordStatus.Ready;
        }

        protected override void WriteDefaultData()
        {
            
        }

        protected override void DoRecord()
        {
            data = currentData;
            data.Write(Writer);
        }

        /// <summary>
        /// Refreshes currentData on every call. For example, if the last written value was false
        /// and the Animator is now in RotateLights, this returns true, and DoRecord writes true and
        /// makes it the new baseline.
        /// </summary>
        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            return !data.Status.Equals(currentData.Status);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>()) && GetComponent<VehicleLightsDescriptor>().RotatingLights.Any();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // The controller places this recorder in its rate-8 group.
            Rate = 8;
        }
    }
}
