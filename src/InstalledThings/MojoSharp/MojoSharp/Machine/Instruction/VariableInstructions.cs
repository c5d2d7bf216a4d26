// The project's MojoSharp VirtualMachine: variable instructions (var, gvar, x.get, x = value).
using MojoSharp.Compilator;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>"var x.": a variable of this machine.</summary>
    public class DeclareInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.Declare;

        public DeclareInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread) { }

        public override int Execute(ByteCode byteCode, int index)
        {
            Variables.Declare((string)byteCode.GetElement(index));
            return index + 1;
        }
    }

    /// <summary>"gvar x.": a variable shared by every smart object of the exercise (the Context's).</summary>
    public class GlobalDeclareInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.GlobalDeclare;

        public GlobalDeclareInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread) { }

        public override int Execute(ByteCode byteCode, int index)
        {
            var name = (string)byteCode.GetElement(index);
            (Context != null ? Context.Variables : Variables).Declare(name);
            return index + 1;
        }
    }

    /// <summary>"x.get": pushes the value of x.</summary>
    public class GetInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.Get;

        public GetInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread) { }

        public override int Execute(ByteCode byteCode, int index)
        {
            var name = (string)byteCode.GetElement(index);
            Stack.Push(Scope(name).Get(name));
            return index + 1;
        }
    }

    /// <summary>"x = value": pops the value into x.</summary>
    public class SetInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.Set;

        public SetInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread) { }

        public override int Execute(ByteCode byteCode, int index)
        {
            var name = (string)byteCode.GetElement(index);
            Scope(name).Set(name, Stack.PopString());
            return index + 1;
        }
    }
}
