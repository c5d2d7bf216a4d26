// The project's MojoSharp syntax tree: the base of every node the Parser builds; Compile() gives its byte code.
using System.Collections.Generic;

namespace MojoSharp.Syntax
{
    public abstract class Syntax
    {
        /// <summary>
        /// Byte code of this node: InstructionId values, each followed by its operands (strings or numbers).
        /// </summary>
        public abstract IEnumerable<object> Compile();
    }
}
