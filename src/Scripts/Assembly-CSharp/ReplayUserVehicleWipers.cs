/*
 * Records and replays the wipers' animator state as a speed plus whether the "Wipers" layer is in
 * the "Wipers" state. The recorder stays NotReady until the vehicle lights controller is ready. It
 * then writes its own instance ID as the header and becomes Ready, and afterwards writes a sample
 * whenever speed or playing state changes. The player reads the ID and resolves the vehicle object
 * through the replay service on the first Play, then uses that object's Animator. It applies a
 * sample only when it differs from the last one applied.
 */
using System.IO;
using UnityEngine;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleWipersPlayer : ReplayBasePlayer<ReplayAnimatorData>
    {
        [Inject] private ISceneReplayService replayService;
        private ReplayAnimatorData lastStatus = new ReplayAnimatorData();
        private Animator _animator;
        private GameObject vehicle;
        private int vehicleId;

        public override void InitPlayer()
        {
            _animator = GetComponent<Animator>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            vehicleId = reader.ReadInt32();
        }

        public override void Play(int index)
        {
            // The lookup is lazy, so the object must exist in the replay by the first Play. Once
            // found, it is reused for every later frame.
            if (ObjectUtil.IsNull(vehicle))
            {
                vehicle = replayService.GetReplayObjectById(vehicleId);
                _animator = vehicle.GetComponent<Animator>();
            }
            ReplayAnimatorData data = RecordData.Get(index);

            // Skipping equal samples avoids resetting the speed and the "Animate" bool on every
            // frame.
            if (lastStatus.Equals(data)) return;

            lastStatus = data;
            SetLocalAnimator(data.Velocity, data.IsPlaying);
        }

        private void SetLocalAnimator(float speed, bool isPlaying)
        {
            _animator.speed = speed;
            // Playback drives the "Animate" parameter and does not set the state directly. The
            // recorded flag came from the current state's name.
            _animator.SetBool("Animate", isPlaying);
        }

        protected override void DoDestroy()
        {
        }
    }

    public class ReplayUserVehicleWipersRecorder : ReplayBaseRecorder
    {
        [Inject]
        private IVehicleLightsController _vehicleLights;
        private Animator _animator;
        private ReplayAnimatorData data;
        private ReplayAnimatorData currentData;

        public override RecorderID ID => RecorderID.USERVEHICLE_WIPERS;

        protected override void Init()
        {
            Status = RecordStatus.NotReady;
            _animator = GetComponent<Animator>();

            data = CurrentStatus();
            currentData = CurrentStatus();
            if (_vehicleLights.IsReady)
                DefaultData();
            else
                _vehicleLights.OnReady += OnVehicleLightsReady;
        }

        private ReplayAnimatorData CurrentStatus()
        {
            // Velocity is the animator's overall speed, not a value specific to this layer or
            // state.
            return new ReplayAnimatorData(_animator.speed,
                _animator.GetCurrentAnimatorStateInfo(_animator.GetLayerIndex("Wipers")).IsName("Wipers"));
        }

        private void OnVehicleLightsReady()
        {
            _vehicleLights.OnReady -= OnVehicleLightsReady;
            DefaultData();
        }

        private void DefaultData()
        {
            if (ObjectUtil.IsNotNull(_vehicleLights)) _vehicleLights.OnReady -= DefaultData;

            var vehicleId = GetComponent<RegistrableIdentity>().InstanceID;
            Writer.Write(vehicleId);
            Status = RecordStatus.Ready;
        }

        protected override void DoRecord()
        {
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            // Each field is compared on its own, so a speed change alone, for example from 1 to
            // 0.5, also triggers a sample.
            return !data.IsPlaying.Equals(currentData.IsPlaying) || !data.Velocity.Equals(currentData.Velocity);
        }

        public override bool ShouldAddRecorder() { return ObjectUtil.IsNotNull(GetComponent<WiperDescriptor>()); }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData() { }
    }
}
