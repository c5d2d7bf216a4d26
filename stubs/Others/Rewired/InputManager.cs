// Stand-in for Rewired: the input manager object that runs ReInput.Update once a frame from the Unity loop. It is created,
// hidden and kept across scenes, as soon as a player is set up.
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        static InputManager instance;

        internal static void EnsureRunning()
        {
            if (instance != null) return;
            var go = new GameObject("Rewired Input Manager") { hideFlags = HideFlags.HideAndDontSave };
            DontDestroyOnLoad(go);
            instance = go.AddComponent<InputManager>();
        }

        void Update() => ReInput.Update(Time.unscaledDeltaTime);

        void OnDestroy()
        {
            if (instance == this) instance = null;
        }
    }
}
