// The project's MojoSharp syntax tree: "var x.", "gvar x." and "x.get".
using System.Collections.Generic;
using MojoSharp.Machine;
using MojoSharp.Parseator;

namespace MojoSharp.Syntax
{
    public enum VariableOperationId
    {
        Declaration,
        GlobalDeclaration,
        Get
    }

    public class VariableSyntax : Syntax
    {
        public string VariableName { get; private set; }
        public VariableOperationId Operation { get; private set; }

        public VariableSyntax(string variableName, VariableOperationId operation, Parser parser)
        {
            VariableName = variableName;
            Operation = operation;

            // A declared name is known to the parser from here on (its DeclaredVariableName accepts it).
            if (operation != VariableOperationId.Get)
                parser.AddVariable(variableName);
        }

        public override IEnumerable<object> Compile()
        {
            switch (Operation)
            {
                case VariableOperationId.Declaration:
                    return new List<object> { InstructionId.Declare, VariableName };
                case VariableOperationId.GlobalDeclaration:
                    return new List<object> { InstructionId.GlobalDeclare, VariableName };
                default:
                    return new List<object> { InstructionId.Get, VariableName };
            }
        }
    }
}
