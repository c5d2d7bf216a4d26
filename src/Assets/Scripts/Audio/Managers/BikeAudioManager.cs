/*
 * Keeps one looping bike sound running on this object. On init and on every update, if
 * trafficSound is null it sets the velocity switch and RPM value, then plays Byke_Entities and
 * stores the handle. OnDisable and FinalizeManager stop the sound through that handle.
 */
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using UnityEngine;
using Zenject;

public class BikeAudioManager : BaseAudioManager
{
    PlayingAudioId trafficSound;
    
    struct SpeedInfo
    {
        public int speed;
        public float rpm;
        public AudioGroupID audio;
    }
    protected override void InitManager()
    {
        CheckAudio();
    }
    /// <summary>
    /// Runs on every update, so the sound starts again on the next frame whenever trafficSound
    /// reads as null. The switch and RPM value are set before PlayEvent so the event starts with
    /// them.
    /// </summary>
    void CheckAudio()
    {
        if (ObjectUtil.IsNull(trafficSound))
        {
            SetSwitch(AudioConstants.Switch.Velocity_Entities_Low, gameObject);
            SetValue(AudioConstants.Parameters.RPM_Entities, 300.0f, gameObject);
            trafficSound = PlayEvent(AudioConstants.Event.Byke_Entities, gameObject);
        }        
    }
    
    protected override void UpdateManager()
    {
        CheckAudio();
    }


    void OnDisable()
    {
        StopEvent(ref trafficSound, true);
    }

    protected override void FinalizeManager()
    {
        StopEvent(ref trafficSound, true);
    }
}
