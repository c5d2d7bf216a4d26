/*
 * Plays hydraulic sounds for a machinery blade, gated on the engine working. Lift input drives an
 * arm sound and tilt input drives a shovel sound. Each starts once when its input leaves zero,
 * with the input's sign choosing pull or push. Each stops when the input returns to zero. If the
 * engine stops while either is playing, both are stopped and one stop sound is played. The blade
 * and engine come from OnVehicleReady, which must run before UpdateManager.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class MachineryBladeAudioManager : BaseAudioManager
    {
        [Inject] IVehicleService _vehicleService = null;

        IMachineryBlade _bladeController = null;
        private IEngine _engine = null;
        private PlayingAudioId _currentArmEvent = null;
        /// <summary>
        /// Latch so the arm sound is started only on the frame the lift input first becomes
        /// non-zero.
        /// </summary>
        private bool _armIsPlaying = false;
        private PlayingAudioId _currentShovelEvent = null;
        private bool _shovelIsPlaying = false;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        protected override void UpdateManager()
        {
            var vehicle = _vehicleService.MainVehicle.Model3D;
            
            if (_engine.IsWorking())
            {
                if (_bladeController.LiftInput != 0)
                {
                    if (!_armIsPlaying)
                    {
                        StopEvent(_currentArmEvent, true);
                        // Positive lift plays Arm_Pull_On and negative lift plays Arm_Push_On. A
                        // sign change without passing through zero keeps the first sound.
                        _currentArmEvent = PlayEvent(_bladeController.LiftInput > 0 ? AudioConstants.Event.Arm_Pull_On : AudioConstants.Event.Arm_Push_On, vehicle);
                        _armIsPlaying = true;
                    }
                }
                else
                {
                    StopEvent(ref _currentArmEvent, true);
                    _armIsPlaying = false;
                }

                if (_bladeController.TiltInput != 0)
                {
                    if (!_shovelIsPlaying)
                    {
                        StopEvent(_currentShovelEvent, true);
                        // Positive tilt plays Sholve_On_Pull and negative tilt plays
                        // Sholve_On_Push. The choice stays fixed until tilt returns to zero.
                        _currentShovelEvent = PlayEvent(_bladeController.TiltInput > 0 ? AudioConstants.Event.Sholve_On_Pull : AudioConstants.Event.Sholve_On_Push, vehicle);
                        _shovelIsPlaying = true;
                    }
                }
                else
                {
                    StopEvent(_currentShovelEvent, true);
                    _shovelIsPlaying = false;
                }
            }
            else
            {
                // Guarded by the flags so the stop sound plays only once per engine stop, not
                // every frame the engine is off.
                if (_armIsPlaying || _shovelIsPlaying)
                {
                    StopEvent(_currentArmEvent, true);
                    StopEvent(_currentShovelEvent, true);
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, vehicle);
                    _armIsPlaying = false;
                    _shovelIsPlaying = false;
                }
            }
        }

        private void OnVehicleReady()
        {
            _bladeController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IMachineryBlade>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IEngine>();
        }
    }
}
