// Stand-in for DOTween (DG.Tweening): the hook into the Unity loop. A hidden object, kept across scenes, advances the tweens each frame.
using UnityEngine;

namespace DG.Tweening
{
    internal class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner instance;

        internal static void EnsureRunning()
        {
            if (instance != null) return;
            var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
            DontDestroyOnLoad(go);
            instance = go.AddComponent<DOTweenRunner>();
        }

        void Update() => DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);

        void OnDestroy()
        {
            if (instance == this) instance = null;
        }
    }
}
