// Stand-in for Unity (UnityEngine): coroutines, yield instructions, Invoke timers and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
        public override void Reset() => until = -1f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;
        internal Coroutines.Phase phase;
        internal float resumeAt;
        internal int yieldFrame;
        internal object waitingOn;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;
        private Action<AsyncOperation> completedHandlers;

        public bool isDone => done;
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (done) value?.Invoke(this);
                else completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        internal void Complete()
        {
            if (done) return;
            done = true;
            progress = 1f;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            try { handlers?.Invoke(this); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        internal enum Phase { Update, Fixed, EndOfFrame, Time, Wait }

        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine until its next wait.
        private static void Step(Coroutine co)
        {
            while (!co.finished)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex, co.owner);
                    Finish(co);
                    return;
                }
                if (co.finished) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                co.waitingOn = null;
                switch (cur)
                {
                    case null:
                        co.phase = Phase.Update; co.yieldFrame = Time.frameCount; return;
                    case WaitForSeconds w:
                        co.phase = Phase.Time; co.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _:
                        co.phase = Phase.EndOfFrame; return;
                    case WaitForFixedUpdate _:
                        co.phase = Phase.Fixed; return;
                    case Coroutine other:
                        if (other.finished) continue;
                        co.phase = Phase.Wait; co.waitingOn = other; return;
                    case AsyncOperation op:
                        if (op.isDone) { co.phase = Phase.Update; co.yieldFrame = Time.frameCount; return; }
                        co.phase = Phase.Wait; co.waitingOn = op; return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        co.phase = Phase.Update; co.yieldFrame = Time.frameCount; return;
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.finished = true;
            co.stack.Clear();
            running.Remove(co);
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.phase)
            {
                case Phase.Time: return phase == Phase.Update && Time.time >= co.resumeAt;
                case Phase.Wait:
                    if (phase != Phase.Update) return false;
                    if (co.waitingOn is Coroutine c) return c.finished;
                    if (co.waitingOn is AsyncOperation op) return op.isDone;
                    return true;
                case Phase.Update: return phase == Phase.Update && Time.frameCount > co.yieldFrame;
                default: return co.phase == phase;
            }
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.finished) continue;
                if (!Object.IsAlive(co.owner) || co.owner.gameObject == null || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, phase)) Step(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == owner && (co.routine == routine || co.stack.Contains(routine))) Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner) Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == owner && co.methodName == methodName) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float rate;
            public bool cancelled;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            if (!Messages.Has(owner, method))
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            entries.Add(new Entry { owner = owner, method = method, at = Time.time + Math.Max(0f, time), rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in entries.ToArray())
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
                {
                    e.cancelled = true;
                    entries.Remove(e);
                }
        }

        internal static bool Any(MonoBehaviour owner, string method)
            => entries.Any(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));

        internal static void Run()
        {
            if (entries.Count == 0) return;
            foreach (Entry e in entries.OrderBy(x => x.at).ToArray())
            {
                if (e.cancelled || e.at > Time.time) continue;
                if (!Object.IsAlive(e.owner)) { entries.Remove(e); continue; }
                if (e.rate < 0f) entries.Remove(e);
                else e.at = e.rate > 0f ? e.at + e.rate : Time.time + Time.deltaTime;
                if (e.owner.gameObject.activeInHierarchy) Messages.Invoke(e.owner, e.method);
            }
        }
    }
}
