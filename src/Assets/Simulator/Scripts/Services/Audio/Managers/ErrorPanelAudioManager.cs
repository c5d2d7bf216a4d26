/*
 * Plays a single error sound when a breakdown written to the data bus reports an engine failure or
 * an empty tank. InitManager subscribes to vehicle readiness, which caches the vehicle dynamics
 * and its engine, and to writes under the Breakdown key. Each write resets the failure state and
 * rebuilds it from that one value. FinalizeManager unsubscribes and stops any sound still playing.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class ErrorPanelAudioManager : BaseAudioManager
    {
        [Inject] private IVehicleService vehicleService = null;
        [Inject] protected IDataBusService databus = null;

        /// <summary>
        /// Compared with 0 in the play condition; a value of 0 lets the sound play while the engine
        /// is off.
        /// </summary>
        private int _keyState = -1;

        private IVehicle vehicle;
        private VehicleDynamics.IEngine engine;
        private bool _isMotorFailure;
        private bool _isFuelFailure;

        /// <summary>
        /// Handle of the error sound. It is non-null only while a sound started by this manager is
        /// active.
        /// </summary>
        private PlayingAudioId Failure = null;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
            if (ObjectUtil.IsNotNull(databus)) { databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown); }
        }

        private void OnVehicleReady()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<VehicleDynamics.IEngine>();
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // Every write starts clean, so only the breakdown in the latest write decides the
            // sound. For example, an EngineFailure write followed by a NoFuel write with
            // IsBrokenDown false leaves both flags false.
            if (ObjectUtil.IsNotNull(Failure)) { StopEvent(ref Failure, true); Failure = null; }

            _isFuelFailure = _isMotorFailure = false;


            // Values of any other type leave both flags false, so nothing plays. Breakdown ids
            // other than EngineFailure and NoFuel do the same.
            if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown)
            {
                bool isBrokenDown = ((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).IsBrokenDown;
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.EngineFailure)
                {
                    _isMotorFailure = isBrokenDown;
                }
                else if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.NoFuel)
                {
                    _isFuelFailure = isBrokenDown;
                }

                // Reads engine, so OnVehicleReady must have run before the first Breakdown value
                // arrives.
                if (engine.IsWorking() || _keyState == 0 && !engine.IsWorking())
                {
                    if (_isMotorFailure || _isFuelFailure)
                    {
                        if (ObjectUtil.IsNull(Failure)) Failure = PlayEvent(AudioConstants.Event.Piloto_Error, vehicleService.MainVehicle.Model3D);
                    }
                }
            }
        }

        protected override void FinalizeManager()
        {
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            StopEvent(ref Failure, true);
        }
    }
}
