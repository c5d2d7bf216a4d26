// The project's MojoSharp syntax tree: "not value".
using System.Collections.Generic;
using MojoSharp.Machine;

namespace MojoSharp.Syntax
{
    public enum UnaryOperationId
    {
        Not
    }

    public class UnaryOperationSyntax : Syntax
    {
        public UnaryOperationId Operation { get; private set; }
        public ExpressionSyntax Value { get; private set; }

        public UnaryOperationSyntax(UnaryOperationId operation, ExpressionSyntax value)
        {
            Operation = operation;
            Value = value;
        }

        public override IEnumerable<object> Compile()
        {
            var byteCode = new List<object>(Value.Compile());
            byteCode.Add(InstructionId.UnaryOperation);
            byteCode.Add(Operation);
            return byteCode;
        }
    }
}
