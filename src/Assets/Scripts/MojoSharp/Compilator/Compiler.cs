/*
 * Turns a script into ByteCode by parsing the text into a Script, then concatenating, in element
 * order, the instructions each syntax element compiles to.
 */
using System.Collections.Generic;
using MojoSharp.Parseator;

namespace MojoSharp.Compilator
{
    public class Compiler
    {
        public ByteCode Compile(string script)
        {
            var parser = new Parseator.Parser();
            return Compile(parser.Parse(script));
        }

        public ByteCode Compile(Parseator.Script script)
        {
            var byteCode = new List<object>();
            for (var i = 0; i < script.Count; i++)
            {
                byteCode.AddRange(script.GetElement(i).Compile());
            }

            return new ByteCode(byteCode);
        }
    }
}
