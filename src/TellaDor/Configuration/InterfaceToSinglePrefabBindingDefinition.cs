/*
 * Binds an interface type, under an identifier that must be given, to an object created from a
 * prefab resource in a Zenject container. An empty or null identifier throws an SMKException and
 * no binding is made.
 */
using System;
using System.Xml.Serialization;
using Zenject;
using TellaDor.Exceptions;


namespace TellaDor.Configuration
{
    public class InterfaceToSinglePrefabBindingDefinition : ToSinglePrefabBindingDefinition
    {
        [XmlAttribute]
        public string interfaceType;

        public override void Bind(DiContainer container)
        {
            Type type1 = Type.GetType(interfaceType);
            Type type2 = Type.GetType(implementationType);

			if (string.IsNullOrEmpty(identifier))
                throw new SMKException(0, 100, "Identifier for InterfaceToSinglePrefabBindingDefinition cannot be null");
            else
                container.Bind(type1).WithId(identifier).FromPrefabResource(prefab);
        }
    }
}
