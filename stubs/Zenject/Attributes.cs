// Stand-in for Zenject: the [Inject] and [InjectOptional] attributes.
using System;

namespace Zenject
{
    // Shared part of the two injection marks: an optional id and whether a missing binding is allowed.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method
                    | AttributeTargets.Constructor | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public abstract class InjectMarkAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    // Marks a field, property, method, constructor or parameter the container fills.
    public class InjectAttribute : InjectMarkAttribute
    {
    }

    // As [Inject], but a missing binding leaves the default value.
    public class InjectOptionalAttribute : InjectMarkAttribute
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }

    // Raised for a binding or injection that cannot be done (names the type concerned).
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
        public ZenjectException(string message, Exception inner) : base(message, inner) { }
    }

    // Objects the context calls once after all bindings are installed.
    public interface IInitializable
    {
        void Initialize();
    }

    // Objects the context calls every frame (Update).
    public interface ITickable
    {
        void Tick();
    }
}
