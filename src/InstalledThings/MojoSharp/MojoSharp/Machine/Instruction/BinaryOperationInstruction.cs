// The project's MojoSharp VirtualMachine: pops two values, pushes the result of a comparison, sum... and/or.
using System;
using System.Globalization;
using MojoSharp.Compilator;
using MojoSharp.Syntax;

namespace MojoSharp.Machine.Instruction
{
    public class BinaryOperationInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.BinaryOperation;

        public BinaryOperationInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread) { }

        public override int Execute(ByteCode byteCode, int index)
        {
            var operation = (BinaryOperationId)byteCode.GetElement(index);
            var right = Stack.PopString();
            var left = Stack.PopString();

            Stack.Push(Format(Operate(operation, left, right)));
            return index + 1;
        }

        private static object Operate(BinaryOperationId operation, string left, string right)
        {
            switch (operation)
            {
                case BinaryOperationId.Equal:
                    if (IsNumber(left) && IsNumber(right)) return Number(left) == Number(right);
                    if (bool.TryParse(left, out var lb) && bool.TryParse(right, out var rb)) return lb == rb;
                    return left == right;
                case BinaryOperationId.GreaterEquals: return Number(left) >= Number(right);
                case BinaryOperationId.LessEquals: return Number(left) <= Number(right);
                case BinaryOperationId.Greater: return Number(left) > Number(right);
                case BinaryOperationId.Less: return Number(left) < Number(right);
                case BinaryOperationId.Addition:
                    if (IsNumber(left) && IsNumber(right)) return Number(left) + Number(right);
                    return left + right;
                case BinaryOperationId.Substraction: return Number(left) - Number(right);
                case BinaryOperationId.Multiplication: return Number(left) * Number(right);
                case BinaryOperationId.Division: return Number(left) / Number(right);
                case BinaryOperationId.And: return bool.Parse(left) && bool.Parse(right);
                case BinaryOperationId.Or: return bool.Parse(left) || bool.Parse(right);
                default: throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        private static bool IsNumber(string value)
        {
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        private static float Number(string value)
        {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
