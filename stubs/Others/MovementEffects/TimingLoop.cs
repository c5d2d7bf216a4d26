// Stand-in for More Effective Coroutines (MovementEffects): the hook into the Unity loop. The shared instance lives on a
// hidden object kept across scenes; every Timing component runs its segments from the Unity messages.
using UnityEngine;

namespace MovementEffects
{
    public partial class Timing
    {
        static Timing CreateInstance()
        {
            var go = new GameObject("Movement Effects");
            DontDestroyOnLoad(go);
            return go.AddComponent<Timing>();
        }

        void Update() => Step(Segment.Update, Time.deltaTime);

        void FixedUpdate() => Step(Segment.FixedUpdate, Time.fixedDeltaTime);

        void LateUpdate() => Step(Segment.LateUpdate, Time.deltaTime);
    }
}
