// Stand-in for Unity (UnityEngine): JsonUtility, through System.Text.Json over Unity's serialized fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions compact = MakeOptions(false);
        private static readonly JsonSerializerOptions pretty = MakeOptions(true);

        private static JsonSerializerOptions MakeOptions(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(UnityFields);
            return new JsonSerializerOptions
            {
                WriteIndented = indented,
                IncludeFields = true,
                TypeInfoResolver = resolver,
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
                ReferenceHandler = null,
                MaxDepth = 64,
            };
        }

        // Fields as Unity serializes them: public or [SerializeField], not static, readonly or [NonSerialized];
        // properties are left out, and so are references to Unity objects.
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            var list = new List<FieldInfo>();
            var chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour)
                               && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                chain.Push(t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            return list;
        }

        private static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            Type type = info.Type;
            info.Properties.Clear();
            foreach (FieldInfo f in SerializedFields(type))
            {
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                FieldInfo field = f;
                p.Get = o => field.GetValue(o);
                p.Set = (o, v) => field.SetValue(o, v);
                info.Properties.Add(p);
            }
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
            {
                info.OnSerializing = o => ((ISerializationCallbackReceiver)o).OnBeforeSerialize();
                info.OnDeserialized = o => ((ISerializationCallbackReceiver)o).OnAfterDeserialize();
            }
            if (info.CreateObject == null && !type.IsAbstract && !type.IsInterface)
                info.CreateObject = () => CreateAny(type);
        }

        // A new object of the type: its constructor without arguments, else one made without any.
        internal static object CreateAny(Type type)
        {
            try { return Activator.CreateInstance(type, nonPublic: true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            return JsonSerializer.Deserialize(json, type, compact);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            Type type = objectToOverwrite.GetType();
            List<FieldInfo> fields = SerializedFields(type);
            using JsonDocument doc = JsonDocument.Parse(json);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in fields)
                if (doc.RootElement.TryGetProperty(f.Name, out JsonElement value))
                {
                    try { f.SetValue(objectToOverwrite, value.Deserialize(f.FieldType, compact)); }
                    catch (JsonException) { }
                }
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
    }
}
