/*
 * Wraps the parsed syntax elements as an indexed sequence; the list is stored without copying, so
 * it is shared with the caller.
 */
using MojoSharp.Syntax;
using System.Collections.Generic;

namespace MojoSharp.Parseator
{
    public class Script
    {
        private readonly List<Syntax.Syntax> script;

        public Script(List<Syntax.Syntax> script)
        {
            this.script = script;
        }

        public int Count => script.Count;

        public Syntax.Syntax GetElement(int index)
        {
            return script[index];
        }
    }
}
