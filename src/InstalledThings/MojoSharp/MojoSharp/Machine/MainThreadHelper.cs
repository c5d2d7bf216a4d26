/*
 * Lets other threads hand work to Unity's main thread. Execute enqueues actions, or functions with
 * a result key, under a lock. Each frame, Update drains the actions, then the functions, and
 * stores each result under its key. It then reruns the permanent functions, such as the frame
 * delta time. Callers read a result with GetValue, and they see the value from the last frame that
 * ran that function.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MojoSharp.Machine
{
    /// <summary>
    /// Class used to get Unity values. The Unity API just can be used on MainThread
    /// </summary>
    public class MainThreadHelper : MonoBehaviour
    {
        /// <summary>
        /// This is the key under which Update stores Time.deltaTime every frame, readable through
        /// GetValue after the first Update.
        /// </summary>
        public const string DeltaTime = "DeltaTime";

        /// <summary>
        /// Guards both queues between producer threads calling Execute and Update on the main
        /// thread.
        /// </summary>
        readonly object queueLock = new object();

        Queue<Action> toMainThreadActions;

        Queue<FuncWithKey> toMainThreadFuncs;

        /// <summary>
        /// These are rerun every frame, unlike queued functions, which run once.
        /// </summary>
        List<FuncWithKey> permanentFuncs;
        Dictionary<string, object> funcsReturnedValue;

        public void Awake()
        {
            toMainThreadActions = new Queue<Action>();
            toMainThreadFuncs = new Queue<FuncWithKey>();
            funcsReturnedValue = new Dictionary<string, object>();
            permanentFuncs = new List<FuncWithKey>();
            permanentFuncs.Add(new FuncWithKey(() => Time.deltaTime, DeltaTime));
        }

        public void Execute(Action methodToExecute)
        {
            lock (queueLock)
            {
                toMainThreadActions.Enqueue(methodToExecute);
            }
        }

        public void Execute(Func<object> methodToExecute, string key)
        {
            lock (queueLock)
            {
                toMainThreadFuncs.Enqueue(new FuncWithKey(methodToExecute, key));
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException if no function with this key has run yet, such as DeltaTime
        /// before the first Update.
        /// </summary>
        public object GetValue(string key)
        {
            return funcsReturnedValue[key];
        }

        public void OnDestroy()
        {
            funcsReturnedValue?.Clear();
            funcsReturnedValue = null;
            toMainThreadFuncs?.Clear();
            toMainThreadFuncs = null;
            toMainThreadActions?.Clear();
            toMainThreadActions = null;
        }

        // Update is called once per frame
        void Update()
        {
            while (true)
            {
                Action action;
                // Only the dequeue is locked, and the action runs after the lock is released, so
                // producers aren't blocked while it runs. An action enqueued during the drain is
                // still run in this frame.
                lock (queueLock)
                {
                    if (toMainThreadActions.Count == 0) break;
                    action = toMainThreadActions.Dequeue();
                }
                action.Invoke();
            }

            while (true)
            {
                FuncWithKey func;
                lock (queueLock)
                {
                    if (toMainThreadFuncs.Count == 0) break;
                    func = toMainThreadFuncs.Dequeue();
                }
                // A later function with the same key overwrites the earlier result, so only the
                // last value is kept.
                funcsReturnedValue[func.key] = func.method.Invoke();
            }

            // This runs after the queued functions, so a permanent key overwrites any queued
            // result stored under the same key.
            foreach (var func in permanentFuncs)
            {
                funcsReturnedValue[func.key] = func.method.Invoke();
            }
        }

        public List<string> Log()
        {
            List<string> message = new List<string>();

            message.Add($"Count: {funcsReturnedValue.Count}");
            foreach (var id in funcsReturnedValue.Keys)
            {
                message.Add($"{id}: {funcsReturnedValue[id]}");
            }

            return message;
        }

        private struct FuncWithKey
        {
            public string key;
            public Func<object> method { get; private set; }

            public FuncWithKey(Func<object> method, string key)
            {
                this.method = method;
                this.key = key;
            }
        }
    }
}
