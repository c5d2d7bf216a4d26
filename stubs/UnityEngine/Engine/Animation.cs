// Stand-in for Unity (UnityEngine): the Animator. No clip is evaluated: it holds its parameters, its speed and the
// state each layer was told to play, and answers them back.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    // An animator controller asset: known by name, and by the layers it has.
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<string> layers = new List<string> { "Base Layer" };
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == fullPathHash || h == shortNameHash;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
        private readonly List<string> ownLayers = new List<string> { "Base Layer" };

        public float speed { get; set; } = 1f;
        public bool logWarnings { get; set; } = true;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        private List<string> Layers => runtimeAnimatorController != null ? runtimeAnimatorController.layers : ownLayers;

        // Unity's hash of a name: the CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        // The layers of the controller are not read from an asset: a layer asked for by name is added to it.
        public int GetLayerIndex(string layerName)
        {
            List<string> l = Layers;
            int i = l.IndexOf(layerName);
            if (i >= 0) return i;
            l.Add(layerName);
            return l.Count - 1;
        }

        private string GetLayerName(int layerIndex) => layerIndex >= 0 && layerIndex < Layers.Count ? Layers[layerIndex] : "";

        public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0f;

        public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => ints.TryGetValue(id, out int v) ? v : 0;

        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;

        // A trigger is a bool parameter that a transition would consume; GetBool reads it.
        public void SetTrigger(string name) => SetBool(name, true);
        public void SetTrigger(int id) => SetBool(id, true);
        public void ResetTrigger(string name) => SetBool(name, false);
        public void ResetTrigger(int id) => SetBool(id, false);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int l = layer < 0 ? 0 : layer;
            string full = GetLayerName(l) + "." + stateName;
            SetState(l, StringToHash(full), StringToHash(stateName), normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            SetState(layer < 0 ? 0 : layer, stateNameHash, stateNameHash, normalizedTime);
        }

        private void SetState(int layer, int fullHash, int shortHash, float normalizedTime)
        {
            states.TryGetValue(layer, out AnimatorStateInfo old);
            bool sameState = old.shortNameHash == shortHash && old.fullPathHash == fullHash;
            float t = float.IsNegativeInfinity(normalizedTime) ? (sameState ? old.normalizedTime : 0f) : normalizedTime;
            states[layer] = new AnimatorStateInfo { fullPathHash = fullHash, shortNameHash = shortHash, normalizedTime = t, speed = 1f, length = 1f };
        }

        // A move to a state over a blend time: no blending here, the state is entered at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateName, layer, normalizedTimeOffset);

        // Play at a time in seconds; with the unit state length used here, seconds and normalized time agree.
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
            => Play(stateNameHash, layer, fixedTime);

        // Back to the default state: parameters and states forgotten.
        public void Rebind()
        {
            floats.Clear(); ints.Clear(); bools.Clear(); states.Clear();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            states.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : new AnimatorStateInfo { speed = 1f, length = 1f };

        // Ends the playback of recorded frames; nothing is recorded here.
        public void StopPlayback() { }
    }
}
