// Stand-in for Unity (UnityEngine): the player loop's inner workings (object life, messages, lookups).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(Object obj, float at)> delayedDestroys = new List<(Object, float)>();
        internal static bool quitRequested;
        // The thread that runs the frames (until the first frame: any thread).
        internal static int MainThreadId = -1;
        internal static int exitCode;
        private static bool shutDown;

        internal static void QueueDestroy(Object o) => destroyQueue.Add(o);
        internal static void ScheduleDestroy(Object o, float at) => delayedDestroys.Add((o, at));

        private static MonoBehaviour[] Snapshot() => behaviours.ToArray();

        internal static void Frame()
        {
            MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            // time
            float dt = Player.FrameTime;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            Time.frameDeltaTime = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.frameTime += Time.frameDeltaTime;
            Time.smoothDeltaTime = Time.frameCount == 0 ? Time.frameDeltaTime : Time.smoothDeltaTime + (Time.frameDeltaTime - Time.smoothDeltaTime) * 0.2f;
            Time.frameCount++;

            SceneManagement.SceneManager.ProcessRequests();

            CallStarts();

            // fixed steps
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    foreach (MonoBehaviour mb in Snapshot())
                        if (mb.started && mb.isActiveAndEnabled) Messages.Invoke(mb, "FixedUpdate");
                    Rigidbody.Step(Time.fixedDeltaTime);
                    Physics.StepTriggers();
                    Coroutines.Resume(Coroutines.Phase.Fixed);
                }
                finally { Time.inFixedStep = false; }
            }

            foreach (MonoBehaviour mb in Snapshot())
                if (mb.started && mb.isActiveAndEnabled) Messages.Invoke(mb, "Update");
            Invokes.Run();
            Coroutines.Resume(Coroutines.Phase.Update);

            foreach (MonoBehaviour mb in Snapshot())
                if (mb.started && mb.isActiveAndEnabled) Messages.Invoke(mb, "LateUpdate");

            if (Player.CallOnGUI)
                foreach (MonoBehaviour mb in Snapshot())
                    if (mb.started && mb.isActiveAndEnabled) Messages.Invoke(mb, "OnGUI");

            Coroutines.Resume(Coroutines.Phase.EndOfFrame);

            for (int i = delayedDestroys.Count - 1; i >= 0; i--)
                if (delayedDestroys[i].at <= Time.frameTime)
                {
                    Object.Destroy(delayedDestroys[i].obj);
                    delayedDestroys.RemoveAt(i);
                }
            FlushDestroys();
        }

        internal static void CallStarts()
        {
            foreach (MonoBehaviour mb in Snapshot())
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                object r = Messages.Call(mb, "Start", null, out _);
                if (r is System.Collections.IEnumerator e && mb.isActiveAndEnabled) Coroutines.Start(mb, e, "Start");
            }
        }

        internal static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                    if (!o.destroyed) o.DestroyNow();
            }
        }

        internal static void Shutdown()
        {
            if (shutDown) return;
            shutDown = true;
            foreach (MonoBehaviour mb in Snapshot())
                if (mb.awoken) Messages.Invoke(mb, "OnApplicationQuit");
            foreach (GameObject go in Registry.GameObjects().Where(g => g.transform.parent == null).ToList())
                if (!go.destroyed) go.DestroyNow();
            PlayerPrefs.Save();
        }
    }

    internal static class Lifecycle
    {
        internal static object Construct(Type type)
        {
            object o;
            try { o = Activator.CreateInstance(type, nonPublic: true); }
            catch (MissingMethodException) { o = RuntimeHelpers.GetUninitializedObject(type); ((Object)o).RegisterUninitialized(); }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                o = RuntimeHelpers.GetUninitializedObject(type);
                ((Object)o).RegisterUninitialized();
            }
            FillSerializedFields(o, 0);
            return o;
        }

        // As Unity's serializer does, a serialized field (public or [SerializeField]) never holds null when its type is
        // a string, an array, a List<T> or a [Serializable] class: it holds an empty or default-made one.
        internal static void FillSerializedFields(object o, int depth)
        {
            if (depth > 7) return;
            for (Type t = o.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(o) != null) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) value = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                             && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(ft);
                        FillSerializedFields(value, depth + 1);
                    }
                    if (value != null) f.SetValue(o, value);
                }
            }
        }

        internal static Component Create(Type type)
        {
            var c = (Component)Construct(type);
            if (c is MonoBehaviour mb) PlayerLoop.behaviours.Add(mb);
            return c;
        }

        // A component was added to an active object.
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Awake(mb);
                if (mb.enabled && mb.isActiveAndEnabled) Messages.Invoke(mb, "OnEnable");
            }
        }

        private static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Messages.Invoke(mb, "Awake");
        }

        // Objects of a hierarchy that are active.
        internal static List<GameObject> ActiveHierarchy(GameObject go)
        {
            var list = new List<GameObject>();
            Collect(go.transform, list);
            return list;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            if (!t.gameObject.activeSelf) return;
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray()) Collect(c, list);
        }

        // go became active in the hierarchy.
        internal static void Activated(GameObject go)
        {
            foreach (GameObject g in ActiveHierarchy(go))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (!g.activeInHierarchy) break;
                    Awake(mb);
                    if (mb.enabled && !mb.destroyed && g.activeInHierarchy) Messages.Invoke(mb, "OnEnable");
                }
            }
        }

        // go is about to become inactive.
        internal static void Deactivating(GameObject go) => Disable(ActiveHierarchy(go));

        internal static void Disable(List<GameObject> objects)
        {
            foreach (GameObject g in objects)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        Coroutines.StopAll(mb);
                        if (mb.enabled && mb.awoken) Messages.Invoke(mb, "OnDisable");
                    }
        }

        internal static void Enabled(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                Awake(mb);
                Messages.Invoke(mb, "OnEnable");
            }
        }

        internal static void Disabled(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken) Messages.Invoke(mb, "OnDisable");
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            GameObject go = c.owner;
            if (c is Transform && go != null && !go.destroyed && go.components.Count > 0 && go.components[0] == c)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                c.destroyQueued = false;
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && go != null && go.activeInHierarchy) Messages.Invoke(mb, "OnDisable");
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.awoken) Messages.Invoke(mb, "OnDestroy");
                PlayerLoop.behaviours.Remove(mb);
            }
            go?.components.Remove(c);
            c.MarkDestroyed();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Disable(ActiveHierarchy(go));
            List<Transform> all = Finder.Hierarchy(go.transform).ToList();
            foreach (Transform t in all)
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                        if (mb.awoken) Messages.Invoke(mb, "OnDestroy");
                        PlayerLoop.behaviours.Remove(mb);
                    }
            go.transform.UnlinkFromParent();
            foreach (Transform t in all)
            {
                foreach (Component c in t.gameObject.components) c.MarkDestroyed();
                t.gameObject.MarkDestroyed();
            }
        }
    }

    // Calls Unity's messages by name on methods of any access level.
    internal static class Messages
    {
        private sealed class Entry
        {
            public MethodInfo none;   // parameterless form
            public MethodInfo one;    // one-parameter form
            public Type oneType;
        }

        private static readonly Dictionary<(Type, string), Entry> cache = new Dictionary<(Type, string), Entry>();

        private static Entry Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out Entry found)) return found;
            found = new Entry();
            // the most derived declaration wins
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && found.none == null) found.none = m;
                    else if (ps.Length == 1 && found.one == null) { found.one = m; found.oneType = ps[0].ParameterType; }
                }
            cache[(type, name)] = found.none == null && found.one == null ? null : found;
            return cache[(type, name)];
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        // Calls a parameterless message; false when the object has none.
        internal static bool Invoke(object target, string name)
        {
            Entry e = Find(target.GetType(), name);
            if (e == null) return false;
            Call(target, e, null);
            return true;
        }

        internal static object Call(object target, string name, object arg, out bool found)
        {
            Entry e = Find(target.GetType(), name);
            found = e != null;
            return e == null ? null : Call(target, e, arg);
        }

        private static object Call(object target, Entry e, object arg)
        {
            MethodInfo m;
            object[] args = null;
            if (arg != null && e.one != null && e.oneType.IsInstanceOfType(arg)) { m = e.one; args = new[] { arg }; }
            else if (e.none != null) m = e.none;
            else
            {
                m = e.one;
                object value = arg;
                if (value == null && e.oneType.IsValueType) value = Activator.CreateInstance(e.oneType);
                else if (value != null && !e.oneType.IsInstanceOfType(value))
                {
                    try { value = Convert.ChangeType(value, e.oneType, System.Globalization.CultureInfo.InvariantCulture); }
                    catch (Exception) { Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": wrong parameter type"); return null; }
                }
                args = new[] { value };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, target as Object); }
            catch (ArgumentException ex) { Debug.LogException(ex, target as Object); }
            return null;
        }

        // Sends a message to every MonoBehaviour of an object; true when one had it.
        internal static bool SendTo(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Call(mb, name, arg, out bool found);
                    any |= found;
                }
            return any;
        }
    }

    internal static class Finder
    {
        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        internal static Type TypeByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (typesByName.TryGetValue(name, out Type t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => x.Name == name || x.FullName == name);
                if (t != null) break;
            }
            typesByName[name] = t;
            return t;
        }

        internal static IEnumerable<Component> All(GameObject go, Type type)
        {
            if (type == null || go == null || go.destroyed) yield break;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        internal static Component First(GameObject go, Type type)
        {
            if (type == null || go == null || go.destroyed) return null;
            List<Component> list = go.components;
            for (int i = 0; i < list.Count; i++)
                if (!list[i].destroyed && type.IsInstanceOfType(list[i])) return list[i];
            return null;
        }

        internal static IEnumerable<Transform> Hierarchy(Transform root)
        {
            yield return root;
            foreach (Transform c in root.children.ToArray())
                foreach (Transform t in Hierarchy(c)) yield return t;
        }

        internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
        {
            if (go == null || go.destroyed) return Enumerable.Empty<Component>();
            return Hierarchy(go.transform)
                .Where(t => includeInactive || t.gameObject.activeInHierarchy || t.gameObject.InAssetHierarchy && ActiveInTemplate(t, go.transform))
                .SelectMany(t => All(t.gameObject, type));
        }

        // Inside a template hierarchy (never active), "active" means active relative to the asked root.
        private static bool ActiveInTemplate(Transform t, Transform root)
        {
            for (Transform x = t; x != null; x = x.parent)
            {
                if (!x.gameObject.activeSelf) return false;
                if (x == root) return true;
            }
            return true;
        }

        internal static IEnumerable<Component> InParent(GameObject go, Type type, bool includeInactive)
        {
            if (go == null || go.destroyed) yield break;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.InAssetHierarchy) continue;
                foreach (Component c in All(t.gameObject, type)) yield return c;
            }
        }
    }
}
