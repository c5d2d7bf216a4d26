// Stand-in for More Effective Coroutines (MovementEffects, MEC v1): Timing runs IEnumerator<float> coroutines per segment.
// A coroutine yields the local time at which it wants to resume (0 = next frame, Timing.WaitForSeconds(t) = now + t,
// Timing.WaitUntilDone(other) = when the other one ends). The Unity loop advances each segment (see TimingLoop.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public enum Segment { Update, FixedUpdate, LateUpdate }

    public partial class Timing : MonoBehaviour
    {
        class Running
        {
            public IEnumerator<float> routine;
            public Segment segment;
            public float resumeAt;
            public IEnumerator<float> waitingFor;
            public Timing waitingOwner;
        }

        static Timing instance;

        readonly List<Running> running = new List<Running>();
        Running current;

        // Local time of this instance, advanced by Step.
        float localTime;

        public static Timing Instance
        {
            get
            {
                if (instance == null) instance = CreateInstance();
                return instance;
            }
        }

        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime)) waitTime = 0f;
            return Instance.CurrentTime + waitTime;
        }

        // Time base of the instance whose coroutine is running now (or the shared instance).
        float CurrentTime => runningInstance != null ? runningInstance.localTime : localTime;

        [ThreadStatic] static Timing runningInstance;

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, Segment segment = Segment.Update)
        {
            return Instance.RunCoroutineOnInstance(coroutine, segment);
        }

        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine, Segment segment = Segment.Update)
        {
            if (coroutine == null) return null;
            var r = new Running { routine = coroutine, segment = segment, resumeAt = 0f };
            running.Add(r);
            // Like MEC, the coroutine runs its first step at once.
            Advance(r);
            return coroutine;
        }

        // Same as RunCoroutineOnInstance on the Update segment.
        public IEnumerator<float> StartCoroutine(IEnumerator<float> coroutine) => RunCoroutineOnInstance(coroutine, Segment.Update);

        public bool KillCoroutineOnInstance(IEnumerator<float> coroutine)
        {
            return running.RemoveAll(r => r.routine == coroutine) > 0;
        }

        internal bool IsRunning(IEnumerator<float> coroutine) => running.Exists(r => r.routine == coroutine);

        // Makes the coroutine that is running now wait until the other one has ended; yield the returned value.
        public static float WaitUntilDone(IEnumerator<float> otherCoroutine, bool warnOnIssue = true, Timing instance = null)
        {
            Timing owner = instance ?? Instance;
            Timing caller = runningInstance;
            if (otherCoroutine == null || caller == null || caller.current == null || !owner.IsRunning(otherCoroutine))
                return 0f;
            caller.current.waitingFor = otherCoroutine;
            caller.current.waitingOwner = owner;
            return float.NaN;
        }

        public static void CallDelayed(float delay, Action action)
        {
            Instance.RunCoroutineOnInstance(Delayed(delay, action));
        }

        static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }

        // Advances the local time and runs one step of every due coroutine of the segment.
        internal void Step(Segment segment, float deltaTime)
        {
            if (segment == Segment.Update) localTime += deltaTime;
            foreach (Running r in running.ToArray())
            {
                if (r.segment != segment || !running.Contains(r)) continue;
                if (r.waitingFor != null)
                {
                    if (r.waitingOwner.IsRunning(r.waitingFor)) continue;
                    r.waitingFor = null;
                }
                if (localTime < r.resumeAt) continue;
                Advance(r);
            }
        }

        void Advance(Running r)
        {
            Timing previousInstance = runningInstance;
            Running previous = current;
            runningInstance = this;
            current = r;
            bool alive;
            try
            {
                alive = r.routine.MoveNext();
            }
            finally
            {
                current = previous;
                runningInstance = previousInstance;
            }
            if (!alive) { running.Remove(r); return; }
            float next = r.routine.Current;
            r.resumeAt = float.IsNaN(next) ? localTime : next;
        }
    }
}
