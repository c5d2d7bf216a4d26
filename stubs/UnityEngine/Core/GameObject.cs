// Stand-in for Unity (UnityEngine): GameObject (components, activation, tags, layers, finding).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool selfActive = true;
        private string objectTag = "Untagged";
        // Prefab-like templates (from Resources): never live in a scene, never run, copied by Instantiate.
        internal bool IsAssetObject;
        internal bool InAssetHierarchy => transform != null && transform.root.gameObject.IsAssetObject;
        internal int sceneHandle;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.SceneForNewObjects();
            var t = new Transform();
            AttachComponent(t);
            foreach (Type type in components ?? Type.EmptyTypes)
                AddComponent(type);
        }

        // A bare object for internal use (clones and templates): the transform is attached by the caller.
        internal GameObject(string name, bool bare)
        {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.SceneForNewObjects();
        }

        internal void AttachComponent(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public Transform transform => components.Count > 0 ? components[0] as Transform : null;

        public GameObject gameObject => this;

        public SceneManagement.Scene scene => SceneManagement.SceneManager.SceneOf(this);

        public int layer { get; set; }

        public string tag
        {
            get => objectTag;
            set => objectTag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => objectTag == tag;

        // ---- activation ----

        public bool activeSelf => selfActive;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.selfActive || t.gameObject.IsAssetObject) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || selfActive == value) return;
            if (value)
            {
                bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
                selfActive = true;
                if (parentActive && !InAssetHierarchy) Lifecycle.Activated(this);
            }
            else
            {
                bool wasActive = activeInHierarchy;
                if (wasActive) Lifecycle.Deactivating(this);
                selfActive = false;
            }
        }

        // used by clones and templates
        internal void SetActiveSilently(bool value) => selfActive = value;

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType.IsInstanceOfType(transform) ? transform : ReplaceTransform(componentType);
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);
            Component c = Lifecycle.Create(componentType);
            AttachComponent(c);
            if (activeInHierarchy) Lifecycle.Added(c);
            return c;
        }

        // A RectTransform (or other Transform kind) takes the place of the plain Transform, keeping its placement and links.
        private Transform ReplaceTransform(Type kind)
        {
            Transform old = transform;
            var t = (Transform)Lifecycle.Construct(kind);
            t.owner = this;
            t.localPos = old.localPos;
            t.localRot = old.localRot;
            t.localScl = old.localScl;
            Transform p = old.parent;
            int index = p != null ? p.children.IndexOf(old) : -1;
            foreach (Transform c in old.children.ToArray()) { c.UnlinkFromParent(); c.LinkParent(t); }
            if (p != null) { p.children[index] = t; t.SetParentLinkOnly(p); }
            components[0] = t;
            old.MarkDestroyed();
            return t;
        }

        public Component GetComponent(Type type) => Finder.First(this, type);
        public T GetComponent<T>() => (T)(object)Finder.First(this, typeof(T));
        public Component GetComponent(string type) => Finder.First(this, Finder.TypeByName(type));

        public Component[] GetComponents(Type type) => Finder.All(this, type).ToArray();
        public T[] GetComponents<T>() => Finder.All(this, typeof(T)).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => Finder.InChildren(this, type, includeInactive).FirstOrDefault();
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Finder.InChildren(this, type, includeInactive).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Finder.InChildren(this, typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive) => Finder.InParent(this, type, includeInactive).FirstOrDefault();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component[] GetComponentsInParent(Type type) => GetComponentsInParent(type, false);
        public Component[] GetComponentsInParent(Type type, bool includeInactive) => Finder.InParent(this, type, includeInactive).ToArray();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Finder.InParent(this, typeof(T), includeInactive).Cast<T>().ToArray();

        // ---- messages ----

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.SendTo(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in Finder.Hierarchy(transform).ToList())
                if (t.gameObject.activeInHierarchy) received |= Messages.SendTo(t.gameObject, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- static finding ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                bool rooted = name.StartsWith("/");
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in LiveGameObjects())
                {
                    if (go.name != first) continue;
                    if (rooted && go.transform.parent != null) continue;
                    if (slash < 0) return go;
                    Transform found = go.transform.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return LiveGameObjects().FirstOrDefault(go => go.name == name);
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag) => LiveGameObjects().FirstOrDefault(go => go.objectTag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => LiveGameObjects().Where(go => go.objectTag == tag).ToArray();

        private static IEnumerable<GameObject> LiveGameObjects()
            => Registry.GameObjects().Where(go => go.activeInHierarchy);

        // ---- destruction ----

        internal override void DestroyNow() => Lifecycle.DestroyGameObject(this);
    }
}
