using System;
using System.Xml.Serialization;
using Zenject;

// The project's IBindingDefinition: the public surface of ToSingleBindingDefinition, which implements it.
namespace TellaDor.Configuration
{
    public interface IBindingDefinition
    {
        void Bind(DiContainer container);
    }
}
