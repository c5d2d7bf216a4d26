/*
 * Plays the Belt_On event while an ignition key value has arrived from the data bus and the
 * SetWirelessOrSocratesPresenceButton input is not held, and stops it otherwise.
 */
using Zenject;
using VehicleDynamics;
using TellaDor.Services.Input;

namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Manager to audiofy alarm for key is off
    /// </summary>
    public class AlarmAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;
        [Inject]
        private IInputService inputService;
        [Inject]
        private IDataBusService _databus;

        private PlayingAudioId AlarmAudio = null;
        /// <summary>
        /// Stays -1 until the first IgnitionKey notification arrives, which keeps the alarm silent
        /// before then.
        /// </summary>
        private int _keyState = -1;
    
        protected override void InitManager()
        {
            base.InitManager();
            _databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IsWorking);
        }
       
        protected override void UpdateManager()
        {
            if (!inputService.GetButton(ButtonFeature.SetWirelessOrSocratesPresenceButton) && _keyState >= 0)
            {
                // The null check keeps a single instance playing across frames; StopEvent by ref
                // resets the field, so the next frame that meets the condition starts it again.
                if (ObjectUtil.IsNull(AlarmAudio))
                    AlarmAudio = PlayEvent(AudioConstants.Event.Belt_On, gameObject);
            }
            else
            {
                StopEvent(ref AlarmAudio);
            }
        }

        private void IsWorking(DataBusObject obj)
        {
            _keyState = (int)obj.Value;
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref AlarmAudio);
            _databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IsWorking);
        }
    }
}
