// The project's MojoSharp VirtualMachine: runs a smart object's compiled script (ByteCode) off the main thread.
using System;
using System.Collections.Generic;
using System.Threading;
using MojoSharp.Compilator;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    /// <summary>
    /// Each SmartObject owns one machine: its own Stack and local variables, the exercise's shared Context
    /// (global variables, objectives, played locutions) and the MainThreadHelper of the scene's MojoManager.
    /// A run executes on a worker thread, because the script classes wait with Thread.Sleep and hand Unity
    /// calls to the MainThreadHelper. Runs of one machine execute one after the other.
    /// </summary>
    public class VirtualMachine
    {
        private Stack stack;
        private VariableSet variables;
        private InstructionSet instructions;
        private Context.Context context;
        private MainThreadHelper mainThread;
        private DiContainer container;

        private readonly object runLock = new object();
        private volatile bool destroyed;

        public void Init()
        {
            destroyed = false;

            stack = new Stack();
            stack.Init();

            variables = new VariableSet();
            variables.Init();
        }

        public void Inject(DiContainer container)
        {
            this.container = container;
            instructions?.Inject(container);
        }

        public void Run(ByteCode byteCode)
        {
            if (destroyed || byteCode == null)
                return;

            if (stack == null)
                Init();

            // Built on the first run, on the main thread, once the scene's MojoManager is awake.
            if (instructions == null)
                BuildInstructions();

            var worker = new Thread(() => Execute(byteCode)) { IsBackground = true, Name = "MojoSharp VM" };
            worker.Start();
        }

        private void BuildInstructions()
        {
            var manager = UnityEngine.Object.FindObjectOfType<MojoManager>();
            if (manager != null)
            {
                context = manager.Context;
                mainThread = manager.mainThreadHelper != null ? manager.mainThreadHelper : manager.GetComponent<MainThreadHelper>();
            }
            else
            {
                Debug.LogWarning("MojoSharp: no MojoManager in the scene; scripts run without shared context");
            }

            instructions = new InstructionSet();
            instructions.Init(this, stack, variables, context, mainThread);
            if (container != null)
                instructions.Inject(container);
        }

        private void Execute(ByteCode byteCode)
        {
            lock (runLock)
            {
                try
                {
                    var index = 0;
                    while (!destroyed && index < byteCode.Count)
                    {
                        var id = (InstructionId)byteCode.GetElement(index);
                        index = instructions.Get(id).Execute(byteCode, index + 1);
                    }
                }
                catch (Exception e)
                {
                    if (!destroyed)
                        Debug.LogError($"MojoSharp: script stopped: {e.Message}");
                }
                finally
                {
                    byteCode.Destroy();
                    if (destroyed)
                        Cleanup();
                    else
                        stack.Clear();
                }
            }
        }

        public void Log(out List<string> stackLog, out List<string> variablesLog, out List<string> instructionsLog)
        {
            stackLog = stack?.Log() ?? new List<string>();
            variablesLog = variables?.Log() ?? new List<string>();
            instructionsLog = instructions?.Log() ?? new List<string>();
        }

        public void Destroy()
        {
            destroyed = true;

            // A running script (maybe asleep in Timer.WaitSeconds) cleans up when it stops; never wait for it here.
            if (!Monitor.TryEnter(runLock))
                return;
            try
            {
                Cleanup();
            }
            finally
            {
                Monitor.Exit(runLock);
            }
        }

        private void Cleanup()
        {
            instructions?.Destroy();
            instructions = null;
            variables?.Destroy();
            variables = null;
            stack?.Destroy();
            stack = null;
        }
    }
}
