// The project's MojoSharp VirtualMachine: base of the instructions that InstructionSet finds by reflection.
using System.Globalization;
using MojoSharp.Compilator;
using Zenject;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>
    /// One instruction of the byte code. Each subclass declares a static Id property (read by InstructionSet).
    /// </summary>
    public abstract class Instruction
    {
        protected VirtualMachine VM;
        protected Stack Stack;
        protected VariableSet Variables;
        protected Context.Context Context;
        protected MainThreadHelper MainThread;

        protected Instruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
        {
            VM = vm;
            Stack = stack;
            Variables = variables;
            Context = context;
            MainThread = mainThread;
        }

        /// <summary>
        /// Runs the instruction whose operands start at <paramref name="index"/>; answers the index of the next instruction.
        /// </summary>
        public abstract int Execute(ByteCode byteCode, int index);

        public virtual void Inject(DiContainer container) { }

        /// <summary>
        /// The variable set holding <paramref name="name"/>: the machine's own, else the shared (global) one.
        /// </summary>
        protected VariableSet Scope(string name)
        {
            if (Variables.Contains(name) || Context == null || !Context.Variables.Contains(name))
                return Variables;
            return Context.Variables;
        }

        protected static string Format(object value)
        {
            switch (value)
            {
                case float f: return f.ToString(CultureInfo.InvariantCulture);
                case bool b: return b ? "true" : "false";
                default: return value.ToString();
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
