// The project's MojoSharp syntax tree: a literal (true, false, "text" or a number), pushed as it is written.
using System.Collections.Generic;
using MojoSharp.Machine;

namespace MojoSharp.Syntax
{
    public class LiteralSyntax : Syntax
    {
        public string Token { get; private set; }

        public LiteralSyntax(string token)
        {
            Token = token;
        }

        public override IEnumerable<object> Compile()
        {
            return new List<object> { InstructionId.Push, Token };
        }
    }
}
