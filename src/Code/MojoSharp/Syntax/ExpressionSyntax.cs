// The project's MojoSharp syntax tree: one expression (a call, an operation, a literal or a variable use).
using System.Collections.Generic;

namespace MojoSharp.Syntax
{
    public class ExpressionSyntax : Syntax
    {
        public Syntax Value { get; private set; }

        public ExpressionSyntax(Syntax value)
        {
            Value = value;
        }

        public override IEnumerable<object> Compile()
        {
            return Value.Compile();
        }
    }
}
