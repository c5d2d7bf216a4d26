// Stand-in for RT-Voice (Crosstales.RTVoice): text to speech. No speech engine and no voices are installed here:
// Voices is empty, and Speak says the text silently, raising OnSpeakComplete at once.
using System.Collections.Generic;
using Crosstales.RTVoice.Model;
using Crosstales.RTVoice.Model.Event;

namespace Crosstales.RTVoice.Model
{
    public enum Gender { UNKNOWN, MALE, FEMALE }

    public class Voice
    {
        public string Name;
        public string Culture;
        public Gender Gender;
    }

    // One speech request.
    public class Wrapper
    {
        public string Text;
        public Voice Voice;
        public float Rate = 1f;
        public bool SpeakImmediately;
    }
}

namespace Crosstales.RTVoice.Model.Event
{
    public delegate void SpeakCompleteEvent(Wrapper wrapper);
}

namespace Crosstales.RTVoice
{
    public static class Speaker
    {
        static readonly List<Voice> voices = new List<Voice>();

        public static List<Voice> Voices => voices;

        public static bool isSpeaking { get; private set; }

        public static event SpeakCompleteEvent OnSpeakComplete;

        // Says the text (silently: there is no engine) and reports it spoken.
        public static void Speak(string text, UnityEngine.AudioSource source = null, Voice voice = null, bool speakImmediately = true,
            float rate = 1f, float volume = 1f, string outputFile = "", float pitch = 1f)
        {
            var wrapper = new Wrapper { Text = text, Voice = voice, Rate = rate, SpeakImmediately = speakImmediately };
            isSpeaking = false;
            OnSpeakComplete?.Invoke(wrapper);
        }

        public static void Silence() => isSpeaking = false;
    }
}
