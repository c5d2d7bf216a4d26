// Stand-in for Unity (UnityEngine): the base Object (life, identity, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public class Object
    {
        internal static int nextInstanceId = 1;

        private string objectName = "";
        internal int instanceId;
        internal bool destroyed;
        internal bool destroyQueued;

        public Object()
        {
            instanceId = nextInstanceId++;
            Registry.Add(this);
        }

        // For objects made without running a constructor.
        internal void RegisterUninitialized()
        {
            if (instanceId != 0) return;
            instanceId = nextInstanceId++;
            objectName = "";
            Registry.Add(this);
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value ?? "";
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !IsAlive(this));
        public override int GetHashCode() => instanceId;

        internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive) return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => IsAlive(o);

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (t > 0f) { PlayerLoop.ScheduleDestroy(obj, Time.time + t); return; }
            if (obj.destroyQueued) return;
            obj.destroyQueued = true;
            PlayerLoop.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }

        // Runs the object's own destruction (overridden by GameObject and Component).
        internal virtual void DestroyNow() => MarkDestroyed();

        internal void MarkDestroyed()
        {
            if (destroyed) return;
            destroyed = true;
            Registry.Destroyed();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsAlive(go)) return;
            SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
        }

        // ---- Find ----

        internal static bool IsFindable(Object o)
        {
            if (o.destroyed) return false;
            if (o is GameObject go) return go.activeInHierarchy;
            if (o is Component c) return IsAlive(c.gameObject) && c.gameObject.activeInHierarchy;
            return true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Registry.All())
                if (type.IsInstanceOfType(o) && (includeInactive ? !IsAsset(o) : IsFindable(o))) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);

        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

        // As Unity's, the array is of the type asked (so "as T[]" holds).
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            Object[] found = Registry.All().Where(o => type.IsInstanceOfType(o) && (includeInactive ? !IsAsset(o) : IsFindable(o))).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();

        private static bool IsAsset(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            return go != null && go.InAssetHierarchy;
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => Cloner.Clone(original, parent, instantiateInWorldSpace, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Cloner.Clone(original, null, true, t => t.SetPositionAndRotation(position, rotation));

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
            => Cloner.Clone(original, parent, true, t => t.SetPositionAndRotation(position, rotation));

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);
    }
}
