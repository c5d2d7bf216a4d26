/*
 * Plays the ticket validation event on this object when called.
 */
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using Zenject;

public class PassengerAudioManager : BaseAudioManager 
{
    public void PlayValidationSound()
    {
        PlayEvent(AudioConstants.Event.Ticket_Validation, gameObject);
    }
}
