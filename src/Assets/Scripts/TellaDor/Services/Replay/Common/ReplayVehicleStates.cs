using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Replay of on/off parts of a vehicle: the rearview mirrors rendering, and the cargo's optional objects shown.
namespace TellaDor.Services.Replay
{
    public class ReplayRearviewsRecorder : ReplayStatesRecorder
    {
        public override RecorderID ID => RecorderID.REARVIEWS;

        protected override List<bool> CurrentStates()
        {
            return GetComponent<VehicleRearviewsDescriptor>().rearviewsRenderers.Select(r => r != null && r.enabled).ToList();
        }

        public override bool ShouldAddRecorder()
        {
            VehicleRearviewsDescriptor descriptor = GetComponent<VehicleRearviewsDescriptor>();
            return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.rearviewsRenderers) && descriptor.rearviewsRenderers.Count > 0;
        }
    }

    public class ReplayRearviewsPlayer : ReplayStatesPlayer
    {
        private VehicleRearviewsDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleRearviewsDescriptor>();
        }

        protected override void ApplyStates(List<bool> states)
        {
            for (int i = 0; i < states.Count && i < descriptor.rearviewsRenderers.Count; i++)
            {
                if (descriptor.rearviewsRenderers[i] != null)
                    descriptor.rearviewsRenderers[i].enabled = states[i];
            }
        }
    }

    public class ReplayOptionalCargoRecorder : ReplayStatesRecorder
    {
        public override RecorderID ID => RecorderID.OPTIONAL_CARGO;

        protected override List<bool> CurrentStates()
        {
            return GetComponent<CargoDescriptor>().optionalGameObjects.Select(go => go != null && go.activeSelf).ToList();
        }

        public override bool ShouldAddRecorder()
        {
            CargoDescriptor descriptor = GetComponent<CargoDescriptor>();
            return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.optionalGameObjects) && descriptor.optionalGameObjects.Count > 0;
        }
    }

    public class ReplayOptionalCargoPlayer : ReplayStatesPlayer
    {
        private CargoDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<CargoDescriptor>();
        }

        protected override void ApplyStates(List<bool> states)
        {
            for (int i = 0; i < states.Count && i < descriptor.optionalGameObjects.Count; i++)
            {
                if (descriptor.optionalGameObjects[i] != null)
                    descriptor.optionalGameObjects[i].SetActive(states[i]);
            }
        }
    }
}
