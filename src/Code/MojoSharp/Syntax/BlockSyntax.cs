// The project's MojoSharp syntax tree: a run of expressions executed one after the other.
using System.Collections.Generic;
using System.Linq;

namespace MojoSharp.Syntax
{
    public class BlockSyntax : Syntax
    {
        public List<ExpressionSyntax> Expressions { get; private set; }

        public BlockSyntax(IEnumerable<ExpressionSyntax> expressions)
        {
            Expressions = expressions.ToList();
        }

        public override IEnumerable<object> Compile()
        {
            var byteCode = new List<object>();
            foreach (var expression in Expressions)
            {
                byteCode.AddRange(expression.Compile());
            }
            return byteCode;
        }
    }
}
