// The project's MojoSharp VirtualMachine: calls a [ClassMethod] of a script class (Locution, Timer, Traffic...).
using System;
using System.Collections.Generic;
using System.Reflection;
using MojoSharp.Compilator;
using MojoSharp.Utils;
using Zenject;

namespace MojoSharp.Machine.Instruction
{
    public class CallMethodInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.CallMethod;

        private readonly Dictionary<string, Class> classes = new Dictionary<string, Class>();

        public CallMethodInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread)
        {
            foreach (var type in ReflectionUtils.GetSubTypesOfType(typeof(Class)))
            {
                classes[type.Name] = (Class)Activator.CreateInstance(type, vm, stack, context, mainThread);
            }
        }

        public override void Inject(DiContainer container)
        {
            foreach (var instance in classes.Values)
            {
                container.Inject(instance);
            }
        }

        public override int Execute(ByteCode byteCode, int index)
        {
            var className = (string)byteCode.GetElement(index);
            var methodName = (string)byteCode.GetElement(index + 1);

            if (!classes.TryGetValue(className, out var instance))
                throw new InvalidOperationException($"MojoSharp: unknown class {className}");

            var method = instance.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null || method.GetCustomAttribute<ClassMethod>() == null)
                throw new InvalidOperationException($"MojoSharp: unknown method {className}.{methodName}");

            try
            {
                method.Invoke(instance, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }

            return index + 2;
        }

        public override string ToString()
        {
            return $"{GetType().Name} ({string.Join(", ", classes.Keys)})";
        }
    }
}
