// The project's MojoSharp VirtualMachine: pushes a literal operand onto the stack.
using MojoSharp.Compilator;

namespace MojoSharp.Machine.Instruction
{
    public class PushInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.Push;

        public PushInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread) { }

        public override int Execute(ByteCode byteCode, int index)
        {
            Stack.Push(Format(byteCode.GetElement(index)));
            return index + 1;
        }
    }
}
