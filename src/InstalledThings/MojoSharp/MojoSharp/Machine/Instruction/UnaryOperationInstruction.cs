// The project's MojoSharp VirtualMachine: pops a value, pushes its negation ("not").
using System;
using MojoSharp.Compilator;
using MojoSharp.Syntax;

namespace MojoSharp.Machine.Instruction
{
    public class UnaryOperationInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.UnaryOperation;

        public UnaryOperationInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread) { }

        public override int Execute(ByteCode byteCode, int index)
        {
            var operation = (UnaryOperationId)byteCode.GetElement(index);
            var value = Stack.PopBoolean();

            switch (operation)
            {
                case UnaryOperationId.Not:
                    Stack.Push(Format(!value));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
            return index + 1;
        }
    }
}
