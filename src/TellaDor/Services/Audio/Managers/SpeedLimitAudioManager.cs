/*
 * Plays the speed-limit warning each time the data bus value IsTriyingMoveFasterThanSpeedLimit
 * changes and the new value is true.
 */
using VehicleDynamics;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class SpeedLimitAudioManager : BaseAudioManager
    {
        private PlayingAudioId speedLimitAudio = null;

        [Inject] 
        private IDataBusService databus;

        private bool _isExceedSpeedLimit = false;
        
        #region Managers
        protected override void InitManager()
        {
            if (ObjectUtil.IsNotNull(databus))
            {
                // The subscription is made only when a data bus was injected.
                databus.SubscribeOnChangeValue(DataBusKey.IsTriyingMoveFasterThanSpeedLimit, ExceedSpeeedLimit);
            }
        }

        private void ExceedSpeeedLimit(DataBusObject dataBusObject)
        {
            // The bus value is cast directly to bool, so a value of another type throws here.
            _isExceedSpeedLimit = (bool) dataBusObject.Value;
            if(_isExceedSpeedLimit)
            {
                // The warning is played on this manager's own GameObject and its handle is not
                // kept, so each change to true plays it again.
                PlayEvent(AudioConstants.Event.Speedlimitwarning, gameObject);
            }
        }

        protected override void FinalizeManager()
        {
            if (ObjectUtil.IsNotNull(speedLimitAudio))
            {
                StopEvent(speedLimitAudio);
                speedLimitAudio = null;
            }
            base.FinalizeManager();
        }
        #endregion

    }
}
