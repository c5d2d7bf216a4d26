/*
 * Binds a concrete type, looked up by name, to one shared instance created from a prefab resource.
 * The identifier is added to the binding only when it is not empty.
 */
using System .Xml.Serialization;
using Zenject;
using System;


namespace TellaDor.Configuration
{
    public class ToSinglePrefabBindingDefinition : ToSingleBindingDefinition
    {
        [XmlAttribute]
        public string prefab;

        public override void Bind(DiContainer container)
        {
            Type type = Type.GetType(implementationType);

            if (string.IsNullOrEmpty(identifier))
                container.Bind(type).FromPrefabResource(prefab).AsSingle();
            else
                container.Bind(type).WithId(identifier).FromPrefabResource(prefab).AsSingle();
        }
    }
}
