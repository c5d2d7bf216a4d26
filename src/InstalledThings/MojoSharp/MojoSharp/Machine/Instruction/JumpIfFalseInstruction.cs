// The project's MojoSharp VirtualMachine: pops a condition and skips the following elements when it is false (if ... endif).
using MojoSharp.Compilator;

namespace MojoSharp.Machine.Instruction
{
    public class JumpIfFalseInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.JumpIfFalse;

        public JumpIfFalseInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread) { }

        public override int Execute(ByteCode byteCode, int index)
        {
            var skip = (int)byteCode.GetElement(index);
            var condition = Stack.PopBoolean();
            return condition ? index + 1 : index + 1 + skip;
        }
    }
}
