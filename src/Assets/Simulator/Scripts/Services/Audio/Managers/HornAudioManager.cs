/*
 * Plays Horn_On when the horn button is pressed and Horn_Off when it is released, both positioned
 * on the vehicle model.
 */
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class HornAudioManager : BaseAudioManager
    {
        [Inject] private VehicleDynamics.IVehicleService vehicleService = null;
        [Inject] private IInputService inputService = null;

        protected override void InitManager()
        {
            // Without an input service no handlers are subscribed, so the horn stays silent.
            if (ObjectUtil.IsNull(inputService)) return;
            inputService.SubscribeButtonPressed(HornActive, InputType.CARPERIPHERAL_CAR_KLAXON);
            inputService.SubscribeButtonReleased(HornInactive, InputType.CARPERIPHERAL_CAR_KLAXON);
        }

        private void HornActive(InputEventData obj)
        {
            PlayEvent(AudioConstants.Event.Horn_On, vehicleService.MainVehicle.Model3D);
        }

        private void HornInactive(InputEventData obj)
        {
            PlayEvent(AudioConstants.Event.Horn_Off, vehicleService.MainVehicle.Model3D);
        }

        protected override void FinalizeManager()
        {
            // Removes the same handler and input type pairs added in InitManager.
            inputService.UnsubscribeButtonPressed(HornActive, InputType.CARPERIPHERAL_CAR_KLAXON);
            inputService.UnsubscribeButtonReleased(HornInactive, InputType.CARPERIPHERAL_CAR_KLAXON);
        }
    }
}
