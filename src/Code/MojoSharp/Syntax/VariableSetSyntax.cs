// The project's MojoSharp syntax tree: "x = expression".
using System.Collections.Generic;
using MojoSharp.Machine;
using MojoSharp.Parseator;

namespace MojoSharp.Syntax
{
    public class VariableSetSyntax : Syntax
    {
        public string VariableName { get; private set; }
        public ExpressionSyntax Value { get; private set; }

        public VariableSetSyntax(string variableName, ExpressionSyntax value, Parser parser)
        {
            VariableName = variableName;
            Value = value;
        }

        public override IEnumerable<object> Compile()
        {
            var byteCode = new List<object>(Value.Compile());
            byteCode.Add(InstructionId.Set);
            byteCode.Add(VariableName);
            return byteCode;
        }
    }
}
