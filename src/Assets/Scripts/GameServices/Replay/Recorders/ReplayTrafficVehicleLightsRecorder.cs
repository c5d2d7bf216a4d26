/*
 * Records traffic vehicle light states as six bools. They are sampled from the chassis renderer's
 * shader properties and from the dip light clone's active flag. Init builds a reusable list and
 * takes a first snapshot. HasToRecord compares that snapshot against live values, so a frame is
 * written when some light differs. DoRecord refreshes the snapshot and writes it, which keeps the
 * comparison baseline equal to the last frame written. The header stores the flag count so the
 * player can size its frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired.Utils;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleLightsRecorder : ReplayBaseRecorder
    {
        private JALTALORTrafficVehicleGraphicsDescriptor descriptor;
        private ReplayMultipleBoolData currentStatus;

        /// <summary>
        /// Scratch list reused for every snapshot. Its capacity of 6 sets how many slots Init
        /// fills.
        /// </summary>
        private List<bool> tempData = new List<bool>(6);

        private MaterialPropertyBlock materialPropertyBlock;

        public override RecorderID ID => RecorderID.TRAFFICVEHICLE_LIGHTS;

        protected override void Init()
        {
            descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();

            // Fills the list up to its capacity so that the indexed writes in GetCurrentStatus
            // stay in range.
            for (var index = 0; index < tempData.Capacity; index++)
            {
                tempData.Add(false);
            }

            materialPropertyBlock = new MaterialPropertyBlock();
            // Initial baseline, so until the first DoRecord changes are measured against the state
            // at Init.
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {
            // The count comes from the snapshot taken in Init, so Init must run before the header
            // is written.
            Writer.Write((short) currentStatus.Status.Count);
        }

        protected override void DoRecord()
        {
            currentStatus = GetCurrentStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return AnyLightHasChanged();
        }

        protected override void Dispose()
        {
            tempData.Clear();
            tempData = null;

            materialPropertyBlock.Clear();
            materialPropertyBlock = null;

            base.Dispose();
        }

        private bool AnyLightHasChanged()
        {
            descriptor.ChasisRenderer.GetPropertyBlock(materialPropertyBlock);
            // Reads the block once, then compares each flag with the last snapshot. When the clone
            // is null the dip light slot is skipped and cannot trigger a record.
            return currentStatus.Status[0] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_PositionDips") ||
                   currentStatus.Status[1] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Brakes") ||
                   currentStatus.Status[2] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_LBlinker") ||
                   currentStatus.Status[3] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_RBlinker") ||
                   (ObjectUtil.IsNotNull(descriptor.DipLightClone) &&
                    currentStatus.Status[4] != descriptor.DipLightClone.gameObject.activeSelf) ||
                   currentStatus.Status[5] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Emergency");
        }

        private ReplayMultipleBoolData GetCurrentStatus()
        {
            descriptor.ChasisRenderer.GetPropertyBlock(materialPropertyBlock);
            tempData[0] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_PositionDips");
            tempData[1] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Brakes");
            tempData[2] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_LBlinker");
            tempData[3] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_RBlinker");
            // With no clone, slot 4 keeps whatever the scratch list held before, which is false
            // unless it was set earlier.
            if (ObjectUtil.IsNotNull(descriptor.DipLightClone))
                tempData[4] = descriptor.DipLightClone.gameObject.activeSelf;
            tempData[5] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Emergency");

            // The same list instance is passed on each call.
            return new ReplayMultipleBoolData(tempData);
        }

        public override bool ShouldAddRecorder()
        {
            var descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            // The recorder is added when the descriptor and its DipLight exist. DipLightClone is
            // checked separately at sample time.
            return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.DipLight);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Applies the base defaults first, then overrides Rate with 10.
            Rate = 10;
        }
    }
}
