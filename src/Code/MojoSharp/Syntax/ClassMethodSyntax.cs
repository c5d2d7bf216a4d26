// The project's MojoSharp syntax tree: a call "Class.Method(arguments)" of a [ClassMethod] of a script class.
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Machine;

namespace MojoSharp.Syntax
{
    public class ClassMethodSyntax : Syntax
    {
        public string ClassName { get; private set; }
        public string MethodName { get; private set; }
        public List<ExpressionSyntax> Parameters { get; private set; }

        public ClassMethodSyntax(string className, string methodName, IEnumerable<ExpressionSyntax> parameters)
        {
            ClassName = className;
            MethodName = methodName;
            Parameters = parameters.ToList();
        }

        public override IEnumerable<object> Compile()
        {
            // Arguments are pushed left to right: the method pops its last parameter first.
            var byteCode = new List<object>();
            foreach (var parameter in Parameters)
            {
                byteCode.AddRange(parameter.Compile());
            }
            byteCode.Add(InstructionId.CallMethod);
            byteCode.Add(ClassName);
            byteCode.Add(MethodName);
            return byteCode;
        }
    }
}
