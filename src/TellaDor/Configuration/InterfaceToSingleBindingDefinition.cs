/*
 * Binds an interface type to a concrete implementation as one shared instance in a Zenject
 * container. Both types are looked up by name with Type.GetType, and the identifier is added only
 * when it is set.
 */
using System;
using System.Xml.Serialization;
using Zenject;


namespace TellaDor.Configuration
{
    public class InterfaceToSingleBindingDefinition : ToSingleBindingDefinition
    {
        [XmlAttribute]
        public string interfaceType;

        public override void Bind(DiContainer container)
        {
            Type type1 = Type.GetType(interfaceType);
            Type type2 = Type.GetType(implementationType);


            if (string.IsNullOrEmpty(identifier))
                container.Bind(type1).To(type2).AsSingle();
            else
                container.Bind(type1).WithId(identifier).To(type2).AsSingle();
        }
    }
}
