/*
 * Instantiates a vehicle descriptor's optional graphics (minimap icon, dust particles and dip
 * light), each under its own pivot, and stores the particle and light clones back on the
 * descriptor. Validate is reset to true on each call and cleared when any prefab or pivot is
 * missing. A missing pair is skipped without stopping the others, and one error naming the
 * descriptor's object is logged at the end.
 */
using TellaDor.SimulatorModes;
using System;
using UnityEngine;

namespace Traffic.scripts
{
    public class JaltalorVehicleGraphicsCreator : DescriptorCreators<JALTALORTrafficVehicleGraphicsDescriptor, JaltalorVehicleGraphicsCreator>, IDescriptorCreators
    {
        /// <summary>
        /// Prefix of the error message; the descriptor's object name is appended to it.
        /// </summary>
        private string log = "Faltan componentes en el descriptor JALTALORTrafficVehicleGraphicsCreator ";
        public bool Validate { get; set; }

        public override void CreateGOs(Mode mode)
        {
            Validate = true;

            // Unlike the particle and light clones, the icon clone is not kept.
            if (ObjectUtil.IsNotNull(this.Descriptor.MinimapIconPivot) && ObjectUtil.IsNotNull(this.Descriptor.MinimapIcon))
                UnityEngine.Object.Instantiate(this.Descriptor.MinimapIcon, this.Descriptor.MinimapIconPivot);
            else
                Validate = false;

            if (ObjectUtil.IsNotNull(this.Descriptor.DustParticleSystemPivot) && ObjectUtil.IsNotNull(this.Descriptor.DustParticleSystem))
                this.Descriptor.DustParticleClone = UnityEngine.Object.Instantiate<ParticleSystem>(this.Descriptor.DustParticleSystem, this.Descriptor.DustParticleSystemPivot);
            else
                Validate = false;

            if (ObjectUtil.IsNotNull(this.Descriptor.DipLightPivot) && ObjectUtil.IsNotNull(this.Descriptor.DipLight))
                this.Descriptor.DipLightClone = UnityEngine.Object.Instantiate<Light>(this.Descriptor.DipLight, this.Descriptor.DipLightPivot);
            else
                Validate = false;

			if (!Validate)
                Debug.LogError(log + this.Descriptor.gameObject.name);
        }
    }

}
