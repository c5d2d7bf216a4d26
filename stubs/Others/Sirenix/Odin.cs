// Stand-in for Odin Inspector and Serializer (Sirenix.OdinInspector, Sirenix.Serialization, Sirenix.Utilities): the inspector
// attribute, the serialization of a Unity object's fields into SerializationData and back (an in-memory snapshot of the
// field values), and the ForEach extension.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ShowOdinSerializedPropertiesInInspectorAttribute : Attribute { }
}

namespace Sirenix.Serialization
{
    [Serializable]
    public struct SerializationData
    {
        // Field name (declaring type + name) to value.
        public Dictionary<string, object> Values;
    }

    public interface ISupportsPrefabSerialization
    {
        SerializationData SerializationData { get; set; }
    }

    public static class UnitySerializationUtility
    {
        const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static IEnumerable<FieldInfo> Fields(object obj)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Instance))
                    if (f.FieldType != typeof(SerializationData) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
                        yield return f;
        }

        static string Key(FieldInfo f) => f.DeclaringType.FullName + "." + f.Name;

        public static void SerializeUnityObject(UnityEngine.Object unityObject, ref SerializationData data)
        {
            var values = new Dictionary<string, object>();
            foreach (FieldInfo f in Fields(unityObject)) values[Key(f)] = f.GetValue(unityObject);
            data.Values = values;
        }

        public static void DeserializeUnityObject(UnityEngine.Object unityObject, ref SerializationData data)
        {
            if (data.Values == null) return;
            foreach (FieldInfo f in Fields(unityObject))
                if (data.Values.TryGetValue(Key(f), out object value)) f.SetValue(unityObject, value);
        }
    }
}

namespace Sirenix.Serialization.Utilities { internal static class NamespaceMarker { } }
namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        // Calls the action on each item, in order, and hands the sequence back.
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source) action(item);
            return source;
        }
    }
}
