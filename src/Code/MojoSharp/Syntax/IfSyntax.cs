// The project's MojoSharp syntax tree: "if (condition) block endif".
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Machine;

namespace MojoSharp.Syntax
{
    public class IfSyntax : Syntax
    {
        public ExpressionSyntax Condition { get; private set; }
        public BlockSyntax Block { get; private set; }

        public IfSyntax(ExpressionSyntax condition, BlockSyntax block)
        {
            Condition = condition;
            Block = block;
        }

        public override IEnumerable<object> Compile()
        {
            var block = Block.Compile().ToList();
            var byteCode = new List<object>(Condition.Compile());
            // The condition is popped; when false, the block's elements are skipped.
            byteCode.Add(InstructionId.JumpIfFalse);
            byteCode.Add(block.Count);
            byteCode.AddRange(block);
            return byteCode;
        }
    }
}
