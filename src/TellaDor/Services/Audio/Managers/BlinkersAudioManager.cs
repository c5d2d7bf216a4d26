/*
 * Plays blinker on and off sounds on the vehicle model when the data bus reports changes to the
 * warning, left blinker or right blinker lights. Each handler updates its own flag. It plays the
 * on event only when its light is the sole active one of the three, and the off event only when
 * the other two are inactive, so overlapping lights produce no extra sounds. When
 * UseIntermittentAudioIds is set, the two events are swapped for the intermittent ones.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services.Input;

namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Manager to audiofy blinkers
    /// </summary>
    public class BlinkersAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;
        [Inject]
        private IInputService inputService;
        [Inject]
        private IDataBusService dataBus;

        /// <summary>
        /// Read in InitManager, so it must be set before the manager is initialized.
        /// </summary>
        public bool UseIntermittentAudioIds = false;

        private bool activewarning = false, activeleftblink = false, activerightblink = false;
        private bool servicebrake;

        private AudioID blinkerEvent = AudioConstants.Event.Indicadores_On;
        private AudioID blinkerEventOff = AudioConstants.Event.Indicadores_Off;

        protected override void InitManager()
        {
            if (ObjectUtil.IsNotNull(dataBus))
            {
                dataBus.SubscribeOnChangeValue(DataBusKey.WarningLights, HandleWarning);
                dataBus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, HandleLeftBlinkerLights);
                dataBus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, HandleRightBlinkerLights);
            }

            if (UseIntermittentAudioIds)
            {
                blinkerEvent = AudioConstants.Event.Intermittent_On;
                blinkerEventOff = AudioConstants.Event.Intermittent_Off;
            }
        }

        private void HandleWarning(DataBusObject data)
        {
            if (ObjectUtil.IsNotNull(data))
            {
                // The flag changes only when the notification carries this handler's key;
                // otherwise it keeps its previous value.
                activewarning = data.Id.Equals(DataBusKey.WarningLights) ? (bool)data.Value : activewarning;
                // Example: with the left blinker on, turning the warning on or off posts nothing,
                // since one of the blinker flags is still set.
                if (activewarning && !activeleftblink && !activerightblink) PlayEvent(blinkerEvent, vehicleService.MainVehicle.Model3D);
                else if (!activeleftblink && !activerightblink)
                {
                    PlayEvent(blinkerEventOff, vehicleService.MainVehicle.Model3D);
                }
            }
        }

        private void HandleLeftBlinkerLights(DataBusObject data)
        {
            if (!ObjectUtil.IsNotNull(data)) return;

            activeleftblink = data.Id.Equals(DataBusKey.LeftBlinkerLights) ? (bool)data.Value : activeleftblink;
            // The left blinker turning on alone posts the on event; turning it off while the
            // warning and right blinker are both off posts the off event.
            if (activeleftblink && !activewarning && !activerightblink) PlayEvent(blinkerEvent, vehicleService.MainVehicle.Model3D);
            else if (!activewarning && !activerightblink)
            {
                PlayEvent(blinkerEventOff, vehicleService.MainVehicle.Model3D);
            }
        }
        private void HandleRightBlinkerLights(DataBusObject data)
        {
            if (ObjectUtil.IsNotNull(data))
            {
                activerightblink = data.Id.Equals(DataBusKey.RightBlinkerLights) ? (bool)data.Value : activerightblink;
                if (activerightblink && !activewarning && !activeleftblink) PlayEvent(blinkerEvent, vehicleService.MainVehicle.Model3D);
                else if (!activewarning && !activeleftblink)
                {
                    PlayEvent(blinkerEventOff, vehicleService.MainVehicle.Model3D);
                }
            }
        }

        protected override void FinalizeManager()
        {
            dataBus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, HandleWarning);
            dataBus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, HandleLeftBlinkerLights);
            dataBus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, HandleRightBlinkerLights);
        }
    }
}
