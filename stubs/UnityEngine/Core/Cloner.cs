// Stand-in for Unity (UnityEngine): Instantiate's copying of objects, hierarchies and their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // A ScriptableObject or other free object: copy its fields.
                var copy = (Object)Lifecycle.Construct(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { Messages.Invoke(copy, "Awake"); Messages.Invoke(copy, "OnEnable"); }
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyHierarchy(sourceGo.transform, map);
            root.name = sourceGo.name + "(Clone)";

            // fields of the copied components, with references into the copied hierarchy remapped
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, map);

            Transform rt = root.transform;
            if (parent != null)
            {
                if (place != null) rt.LinkParent(parent);
                else if (worldPositionStays)
                {
                    V3 wp = sourceGo.transform.WorldPos; Q wr = sourceGo.transform.WorldRot; V3 ws = sourceGo.transform.WorldScale;
                    rt.LinkParent(parent);
                    rt.localPos = parent.PointToLocal(wp);
                    rt.localRot = (parent.WorldRot.Inverse * wr).Normalized;
                    rt.localScl = V3.Div(ws, parent.WorldScale);
                }
                else rt.LinkParent(parent);
                root.sceneHandle = parent.root.gameObject.sceneHandle;
            }
            else if (place == null)
            {
                // a root copy keeps the original's world placement
                rt.localPos = sourceGo.transform.WorldPos;
                rt.localRot = sourceGo.transform.WorldRot;
                rt.localScl = sourceGo.transform.WorldScale;
            }
            place?.Invoke(rt);

            if (root.activeInHierarchy) Lifecycle.Activated(root);

            if (original is Component comp) return (Object)map[comp];
            return root;
        }

        private static GameObject CopyHierarchy(Transform src, Dictionary<object, object> map)
        {
            GameObject sgo = src.gameObject;
            var go = new GameObject(sgo.name, bare: true);
            go.SetActiveSilently(sgo.activeSelf);
            go.tag = sgo.tag;
            go.layer = sgo.layer;
            go.hideFlags = sgo.hideFlags;
            map[sgo] = go;
            foreach (Component c in sgo.components)
            {
                if (c.destroyed) continue;
                Component copy = Lifecycle.Create(c.GetType());
                go.AttachComponent(copy);
                if (copy is Behaviour b) b.SetEnabledSilently(((Behaviour)c).enabled);
                map[c] = copy;
            }
            Transform t = go.transform;
            t.localPos = src.localPos;
            t.localRot = src.localRot;
            t.localScl = src.localScl;
            if (src is RectTransform srt && t is RectTransform trt) CopyFields(srt, trt, map);
            foreach (Transform child in src.children)
            {
                GameObject cgo = CopyHierarchy(child, map);
                cgo.transform.LinkParent(t);
            }
            return go;
        }

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Fields Unity would serialize: public or [SerializeField], not static, const, readonly or [NonSerialized].
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform)
                               && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool inStandIn = t.Assembly == typeof(Object).Assembly;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || inStandIn || f.Name.EndsWith("k__BackingField") && inStandIn)
                        list.Add(f);
                }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        // Unity's own serializable classes as the stand-in writes them (UnityEvent and the like).
        private static bool IsUnityValueHolder(Type type)
            => type.Assembly == typeof(Object).Assembly && type.Namespace != null
               && (type.Namespace == "UnityEngine" || type.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal) || type.Namespace == "TMPro");

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                try { f.SetValue(dst, CopyValue(f.GetValue(src), map, 0)); }
                catch (ArgumentException) { }
            }
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 8) return value;
            if (value is Array arr && type.GetArrayRank() == 1)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsValueType) return value;
            // plain serializable classes (and the stand-ins' own value holders, such as events) are copied by value,
            // as Unity's serializer does
            if ((type.IsDefined(typeof(SerializableAttribute), false) || IsUnityValueHolder(type))
                && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericTypeDefinition)
            {
                object copy;
                try { copy = Activator.CreateInstance(type, nonPublic: true); }
                catch (MissingMethodException) { return value; }
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
