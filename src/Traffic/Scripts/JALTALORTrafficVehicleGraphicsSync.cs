/*
 * Keeps a traffic vehicle's dust particle emission in step across the network. NetUpdate sends the
 * local descriptor's emission state as a command, and the command relays it to clients by RPC.
 * Clients without authority build the vehicle graphics on the first RPC, then switch the dust
 * particle on or off whenever the state differs.
 */
using UnityEngine.Networking;
using UnityEngine;
using Traffic.scripts;

namespace TellaDor.Services.Replay
{
  public  class JALTALORTrafficVehicleGraphicsSync : NetAuthorityBehaviour
    {
        private   bool _initialized;
        public JALTALORTrafficVehicleGraphicsDescriptor _descriptor;
        private JaltalorVehicleGraphicsCreator _creator;
        protected override  void NetUpdate()
        {
            // _initialized is set only in Rpc, which returns early when hasAuthority, so an
            // instance with authority keeps sending on every NetUpdate.
            if (_initialized)
                return;
 
                if (_descriptor.IsNotNull() && _descriptor.DustParticleClone.IsNotNull())
                    CmdBroadcast(_descriptor.DustParticleClone.emission.enabled);
   
        }

        [Command(channel = 5)]
        void CmdBroadcast(bool emission)
        {
  
                    Rpc(emission);
            
        }

        [ClientRpc(channel = 5)]
        void Rpc(bool enabled)
        {
            if (hasAuthority)
                return;
            // The graphics are created once, in instructor mode, before any emission change is
            // applied.
            if (!_initialized)
            {
                _creator = DescriptorCreators<JALTALORTrafficVehicleGraphicsDescriptor, JaltalorVehicleGraphicsCreator>.Create(gameObject);
                _creator.CreateGOs(TellaDor.SimulatorModes.Mode.Instructor);
            }
            _initialized = true;
        
            if (_creator.Descriptor.IsNull() || _creator.Descriptor.DustParticleClone.IsNull())
                return;
            // Comparing with isEmitting skips repeated states; a change both toggles the emission
            // module and activates or deactivates the particle GameObject.
            if (_creator.Descriptor.DustParticleClone.isEmitting == enabled)
                return;

            BehaviourEmitter(enabled);

        }
        void BehaviourEmitter(bool enabled)
        {
            ParticleSystem.EmissionModule emission = _creator.Descriptor.DustParticleClone.emission;
            emission.enabled = enabled;
            _creator.Descriptor.DustParticleClone.gameObject.SetActive(enabled);
        }

        protected override bool ShouldAddBehaviour()
        {
            _descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            return _descriptor.IsNotNull();
        }

        protected override void AddBehaviourToGameObject()
        {
            _descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
        }

        protected override void DefaultConfiguration()
        {
            sendRate = 1;
        }
    }
}
