/*
 * Plays the Amb1_On event once, when the manager initializes.
 */
using TellaDor.Services.Audio.Managers;
using UnityEngine;
using TellaDor.Services.Audio;

public class EnvironmentWarehouseAudioManager : BaseAudioManager
{
    protected override void InitManager()
    {
        PlayEvent(AudioConstants.Event.Amb1_On);
    }
}
