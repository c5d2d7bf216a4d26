// Stand-in for the Wwise Unity integration (AkSoundEngine, AkBankManager, AkGameObj, AkAudioListener, AkAuxSendArray, AK, AK.Wwise).
// No audio is produced: the engine keeps the loaded banks, the playing events, states, switches, RTPC values and aux sends.
using System.Collections.Generic;
using UnityEngine;

namespace AK { internal static class NamespaceMarker { } }
namespace AK.Wwise { internal static class NamespaceMarker { } }

public enum AKRESULT { AK_NotImplemented = 0, AK_Success = 1, AK_Fail = 2, AK_InvalidParameter = 31 }

public class AkAuxSendArray
{
    readonly List<KeyValuePair<uint, float>> sends = new List<KeyValuePair<uint, float>>();

    public bool Add(uint auxBusId, float value)
    {
        sends.Add(new KeyValuePair<uint, float>(auxBusId, value));
        return true;
    }

    public int Count() => sends.Count;

}

// Component that registers a GameObject with the sound engine.
public class AkGameObj : MonoBehaviour { }

// Component that makes its GameObject a listener.
public class AkAudioListener : MonoBehaviour { }

public static class AkSoundEngine
{
    static readonly Dictionary<string, uint> banks = new Dictionary<string, uint>();
    static readonly Dictionary<uint, (string eventName, GameObject gameObject)> playing = new Dictionary<uint, (string, GameObject)>();
    static readonly Dictionary<string, string> states = new Dictionary<string, string>();
    static readonly Dictionary<(GameObject, string), string> switches = new Dictionary<(GameObject, string), string>();
    static readonly Dictionary<(GameObject, string), float> rtpcs = new Dictionary<(GameObject, string), float>();
    static readonly Dictionary<GameObject, AkAuxSendArray> auxSends = new Dictionary<GameObject, AkAuxSendArray>();
    static uint nextId = 1;

    public static AKRESULT LoadBank(string bankName, int memPoolId, out uint bankId)
    {
        if (string.IsNullOrEmpty(bankName)) { bankId = 0; return AKRESULT.AK_InvalidParameter; }
        if (!banks.TryGetValue(bankName, out bankId)) banks[bankName] = bankId = nextId++;
        return AKRESULT.AK_Success;
    }

    internal static void UnloadBank(string bankName) => banks.Remove(bankName);


    // Starts an event on a GameObject; returns its playing id (0 when no bank is loaded).
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        if (banks.Count == 0) return 0;
        uint id = nextId++;
        playing[id] = (eventName, gameObject);
        return id;
    }


    // Whether an event is playing on a GameObject (what a listener would hear).
    public static bool IsPlaying(string eventName, GameObject gameObject) => playing.ContainsValue((eventName, gameObject));

    // The switch set on a GameObject and an RTPC's value (null: the global one), as the sound engine holds them.
    public static string SwitchOf(string switchGroup, GameObject gameObject) => switches.TryGetValue((gameObject, switchGroup), out string s) ? s : null;
    public static float RtpcOf(string rtpcName, GameObject gameObject) => rtpcs.TryGetValue((gameObject, rtpcName), out float v) ? v : float.NaN;

    public static void StopPlayingID(uint playingId) => playing.Remove(playingId);

    public static void StopAll() => playing.Clear();

    public static AKRESULT SetState(string stateGroup, string state)
    {
        states[stateGroup] = state;
        return AKRESULT.AK_Success;
    }


    public static AKRESULT SetSwitch(string switchGroup, string switchState, GameObject gameObject)
    {
        switches[(gameObject, switchGroup)] = switchState;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string rtpcName, float value) => SetRTPCValue(rtpcName, value, null);

    // A null GameObject sets the global value.
    public static AKRESULT SetRTPCValue(string rtpcName, float value, GameObject gameObject)
    {
        rtpcs[(gameObject, rtpcName)] = value;
        return AKRESULT.AK_Success;
    }


    public static AKRESULT SetGameObjectAuxSendValues(GameObject gameObject, AkAuxSendArray auxSendArray, uint count)
    {
        if (count > auxSendArray.Count()) return AKRESULT.AK_InvalidParameter;
        auxSends[gameObject] = auxSendArray;
        return AKRESULT.AK_Success;
    }
}

public static class AkBankManager
{
    public static void UnloadBank(string bankName) => AkSoundEngine.UnloadBank(bankName);
}
