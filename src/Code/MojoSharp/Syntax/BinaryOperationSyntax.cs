// The project's MojoSharp syntax tree: "left op right" (comparison, arithmetic, and, or).
using System.Collections.Generic;
using MojoSharp.Machine;

namespace MojoSharp.Syntax
{
    public enum BinaryOperationId
    {
        Equal,
        GreaterEquals,
        LessEquals,
        Greater,
        Less,
        Addition,
        Substraction,
        Multiplication,
        Division,
        And,
        Or
    }

    public class BinaryOperationSyntax : Syntax
    {
        public BinaryOperationId Operation { get; private set; }
        public ExpressionSyntax Left { get; private set; }
        public ExpressionSyntax Right { get; private set; }

        public BinaryOperationSyntax(BinaryOperationId operation, ExpressionSyntax left, ExpressionSyntax right)
        {
            Operation = operation;
            Left = left;
            Right = right;
        }

        public override IEnumerable<object> Compile()
        {
            var byteCode = new List<object>(Left.Compile());
            byteCode.AddRange(Right.Compile());
            byteCode.Add(InstructionId.BinaryOperation);
            byteCode.Add(Operation);
            return byteCode;
        }
    }
}
