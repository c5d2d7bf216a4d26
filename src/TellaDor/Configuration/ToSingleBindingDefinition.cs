/*
 * Base binding read from XML. It registers a concrete type, looked up by name, as one shared
 * instance in a Zenject container, and adds the identifier only when one is set. Subclasses
 * override Bind to add an interface or a prefab source.
 */
using System;
using System.Xml.Serialization;
using Zenject;


namespace TellaDor.Configuration
{
    public class ToSingleBindingDefinition : IBindingDefinition
    {
        [XmlAttribute]
        public string identifier;
        [XmlAttribute]
        public string implementationType;
        [XmlAttribute]
        public bool resolve;

        public virtual void Bind(DiContainer container)
        {
            if (string.IsNullOrEmpty(identifier))
                container.Bind(Type.GetType(implementationType)).AsSingle();
            else
                container.Bind(Type.GetType(implementationType)).WithId(identifier).AsSingle();
        }
    }
}
