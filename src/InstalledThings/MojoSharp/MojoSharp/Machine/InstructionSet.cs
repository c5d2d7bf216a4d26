/*
 * Builds a table of instruction objects by finding every subclass of Instruction through
 * reflection and creating one instance of each. Each instance receives the machine, stack,
 * variables, context and main-thread helper, and is keyed by the value of its class's static Id
 * property.
 */
using MojoSharp.Common;
using MojoSharp.Context;
using MojoSharp.Machine.Instruction;
using MojoSharp.Utils;
using System;
using System.Collections.Generic;
using Zenject;

namespace MojoSharp.Machine
{
    public class InstructionSet : IVirtualMachineComponent
    {
        private Dictionary<InstructionId, Instruction.Instruction> instructions;

        /// <summary>
        /// The parameterless Init leaves the table null. The overload that takes the machine
        /// dependencies must be called instead.
        /// </summary>
        public void Init() { }

        public void Init(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
        {
            instructions = new Dictionary<InstructionId, Instruction.Instruction>();
            var subtypes = ReflectionUtils.GetSubTypesOfType(typeof(Instruction.Instruction));

            foreach (var subtype in subtypes)
            {
                // Every subclass needs a constructor that takes these five arguments in this
                // order, or CreateInstance throws.
                var tempInstance = Activator.CreateInstance(subtype, vm, stack, variables, context, mainThread) as Instruction.Instruction;
                var propertyId = subtype.GetProperty("Id");

                // Id is read with a null target, so it has to be static. Two subclasses with the
                // same Id make Add throw.
                instructions.Add((InstructionId)propertyId?.GetValue(null), tempInstance);
            }
        }

        public void Destroy()
        {
            instructions?.Clear();
            instructions = null;
        }

        public Instruction.Instruction Get(InstructionId id)
        {
            return instructions[id];
        }

        public List<string> Log()
        {
            var message = new List<string>();

            foreach (var id in instructions.Keys)
            {
                message.Add($"{id}: {instructions[id]}");
            }

            return message;
        }

        public void Inject(DiContainer container)
        {
            foreach (var i in instructions.Values)
            {
                i.Inject(container);
            }
        }
    }
}
