/*
 * Base behaviour that holds compiled scripts keyed by smart method name and runs them on its own
 * virtual machine. Init runs once, from Zenject injection or from Start. It caches the attached
 * components by type and initializes the machine. Subclasses call Execute from their events. At
 * most one script runs between two Update calls, because Execute sets the frame flag and only
 * Update clears it.
 */
using MojoSharp.Compilator;
using MojoSharp.Machine;
using MojoSharp.SmartObjects.Attributes;
using System;
using System.Collections.Generic;
using MojoSharp.Utils;
using Zenject;
using UnityEngine;

namespace MojoSharp.SmartObjects
{
    public abstract class SmartObject : MonoBehaviour
    {
        /// <summary>
        /// Methods by instance
        /// </summary>
        private Dictionary<string, ByteCode> scripts = new Dictionary<string, ByteCode>();

        private Dictionary<Type, Component> components = new Dictionary<Type, Component>();
        
        private VirtualMachine virtualMachine = new VirtualMachine();

        private bool frameExecuted = false;

        private bool initialized = false;

        string lastExecutedMethod = "None";

        public virtual void Start()
        {
            Init();
        }

        /// <summary>
        /// Init comes first so the machine is initialized before the container is injected; the
        /// initialized flag keeps the later Start from repeating it.
        /// </summary>
        [Inject]
        private  void InjectMachine(DiContainer container)
        {
            Init();
            virtualMachine.Inject(container);
        }

        private void Init()
        {
            if (initialized)
                return;

            initialized = true;

            LoadComponents();
            virtualMachine.Init();
        }

        private void LoadComponents()
        {
            var comps = GetComponents<Component>();

            foreach (var comp in comps)
            {
                // Components are keyed by exact runtime type, so a later component of the same
                // type replaces an earlier one. GetSmartComponent<T> matches only exact types, not
                // base types or interfaces.
                components[comp.GetType()] = comp;
            }
        }

        void Update()
        {
            if (!initialized)
                return;

            frameExecuted = false;
        }

        public List<string> GetSmartMethods()
        {
            return GetSmartMethods(GetType());
        }

        /// <summary>
        /// Throws KeyNotFoundException when no component of exactly type T was attached at Init.
        /// </summary>
        public object GetSmartComponent<T>()
        {
            return components[typeof(T)];
        }

        public static List<string> GetSmartMethods(Type type)
        {
            return ReflectionUtils.GetMethodsNamesWithAttribute<SmartMethod>(type);
        }

        /// <summary>
        /// Empty bytecode is ignored, which keeps any script already registered for that method;
        /// otherwise the new script replaces it.
        /// </summary>
        public void AddMethod(string smartMethod, ByteCode compiledMethod)
        {
            if (compiledMethod.Count == 0)
                return;

            scripts[smartMethod] = compiledMethod;
        }

        protected void Execute(string methodName)
        {
            // A second call in the same frame, or a call for a method with no script, is dropped
            // rather than deferred.
            if (frameExecuted || !IsDefined(methodName))
                return;

            frameExecuted = true;

            lastExecutedMethod = methodName;

            virtualMachine.Run(new ByteCode(scripts[methodName]));
        }

        private bool IsDefined(string methodName)
        {
            return scripts.ContainsKey(methodName) && scripts[methodName] != null;
        }

        /// <summary>
        /// scriptsLog holds the script count, then the last executed method name, then each
        /// registered method name; the other three logs come from the machine.
        /// </summary>
        public void Log(out List<string> stackLog, out List<string> variableLog, out List<string> instructionLog, out List<string> scriptsLog)
        {
            scriptsLog = new List<string>();
            scriptsLog.Add(scripts.Count.ToString());
            scriptsLog.Add(lastExecutedMethod);

            foreach (var script in scripts.Keys)
            {
                scriptsLog.Add(script);
            }

            virtualMachine.Log(out stackLog, out variableLog, out instructionLog);
        }

        protected virtual void OnDestroy()
        {
            scripts.Clear();
            scripts = null;
            virtualMachine.Destroy();

        }
    }
}
