/*
 * Drives a blind-spot warning on the main vehicle's model. Each update it checks each side for an
 * entity in the blind spot while that side's signal button is held. alreadyPlaying turns this into
 * edges, so Blind_Sensor_On plays once when either side becomes true and Blind_Sensor_Off once
 * when both become false. InitManager must run before UpdateManager, because perception is read
 * there.
 */
using Perception;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using VehicleDynamics;
using Zenject;

public class VehiclePerceptionAudioManager : BaseAudioManager
{
    [Inject] IVehicleService vehicleService;
    [Inject] IInputService inputService;

    IVehiclePerceptionController perception;
    /// <summary>
    /// True between a PlayBlind call and the next StopBlind call. For example, with an entity on
    /// the left and the left signal held, On plays once; releasing the signal sends Off on the next
    /// update.
    /// </summary>
    bool alreadyPlaying = false;

    protected override void InitManager()
    {
        perception = vehicleService.MainVehicle.PerceptionController;
    }

    /// <summary>
    /// Sends Blind_Sensor_Off even if the warning was not playing, and only then clears perception.
    /// </summary>
    protected override void FinalizeManager()
    {
        StopBlind();
        perception = null;
    }

    protected override void UpdateManager()
    {
        if ((ShouldPlayBlindLeft() || ShouldPlayBlindRight()) && !alreadyPlaying)
        {
            PlayBlind();
        }

        if (!ShouldPlayBlindLeft() && !ShouldPlayBlindRight() && alreadyPlaying)
        {
            StopBlind();
        }
    }

    bool ShouldPlayBlindRight()
    {
        return perception.IsEntityInBlindSpotOnTheRight && inputService.GetButton((int)SimpleCarKeys.LIGHT_SIGNAL_RIGHT);
    }

    bool ShouldPlayBlindLeft()
    {
        return perception.IsEntityInBlindSpotOnTheLeft && inputService.GetButton((int)SimpleCarKeys.LIGHT_SIGNAL_LEFT);
    }

    void PlayBlind()
    {
        alreadyPlaying = true;
        PlayEvent(AudioConstants.Event.Blind_Sensor_On, vehicleService.MainVehicle.Model3D);
    }

    /// <summary>
    /// Stopping is done by playing a separate Off event, not by stopping the On event.
    /// </summary>
    void StopBlind()
    {
        alreadyPlaying = false;
        PlayEvent(AudioConstants.Event.Blind_Sensor_Off, vehicleService.MainVehicle.Model3D);
    }

}
