// Stand-in for Zenject: DiContainer, the container that holds bindings, resolves them and injects objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    // What is being filled: the receiving type, the id and whether a missing binding is allowed.
    internal sealed class InjectContext
    {
        public Type ObjectType;
        public object Id;
        public bool Optional;
        public string MemberName;

        public string Where()
        {
            if (ObjectType == null) return "";
            return " while injecting " + ObjectType.FullName + (MemberName != null ? "." + MemberName : "");
        }
    }

    public class DiContainer
    {
        private readonly DiContainer parent;
        private readonly List<Binding> bindings = new List<Binding>();
        private readonly Dictionary<object, object> singletons = new Dictionary<object, object>();
        private readonly HashSet<Type> underConstruction = new HashSet<Type>();
        private readonly List<object> injectQueue = new List<object>();
        private Transform defaultParent;
        private bool hasOwnDefaultParent;

        public DiContainer()
        {
        }

        internal DiContainer(DiContainer parent)
        {
            this.parent = parent;
        }

        internal DiContainer Parent => parent;

        // Where GameObjects this container creates go when no parent is given (the ProjectContext keeps its own).
        internal Transform DefaultParent
        {
            get
            {
                for (DiContainer c = this; c != null; c = c.parent)
                    if (c.hasOwnDefaultParent) return c.defaultParent;
                return null;
            }
            set
            {
                defaultParent = value;
                hasOwnDefaultParent = true;
            }
        }

        public DiContainer CreateSubContainer() => new DiContainer(this);

        // ------------------------------------------------------------------ binding

        public BindingBuilder Bind<TContract>() => Bind(typeof(TContract));

        public BindingBuilder Bind(params Type[] contractTypes)
        {
            if (contractTypes == null || contractTypes.Length == 0 || contractTypes.Any(t => t == null))
                throw new ZenjectException("Bind called without a contract type (null type given)");
            var b = new Binding(this);
            b.Contracts.AddRange(contractTypes);
            bindings.Add(b);
            return new BindingBuilder(b);
        }

        public BindingBuilder BindAllInterfaces<T>() => BindInterfacesOf(typeof(T), false);

        public BindingBuilder BindAllInterfacesAndSelf<T>() => BindInterfacesOf(typeof(T), true);

        private BindingBuilder BindInterfacesOf(Type type, bool andSelf)
        {
            var b = new Binding(this);
            b.Contracts.AddRange(type.GetInterfaces());
            if (andSelf) b.Contracts.Add(type);
            b.Concrete = type;
            bindings.Add(b);
            return new BindingBuilder(b);
        }

        public BindingBuilder BindInstance<TContract>(TContract instance) => BindInstance(instance, false);

        // inject: true queues the instance for injection when the install ends (given instances are not injected otherwise).
        public BindingBuilder BindInstance<TContract>(TContract instance, bool inject)
        {
            var b = new Binding(this) { Source = BindingSource.Instance, Instance = instance };
            b.Contracts.Add(typeof(TContract));
            bindings.Add(b);
            if (inject && instance != null) injectQueue.Add(instance);
            return new BindingBuilder(b);
        }

        // Old-style signals: one signal object per container, made on first use.
        public BindingBuilder BindSignal<TSignal>() => Bind<TSignal>().AsSingle();

        public BindingBuilder BindIFactory<TValue>() => Bind<IFactory<TValue>>();

        public BindingBuilder BindIFactory<TParam1, TParam2, TValue>() => Bind<IFactory<TParam1, TParam2, TValue>>();

        public BindingBuilder BindFactory<TValue, TFactory>() where TFactory : Factory<TValue>
        {
            var b = new Binding(this)
            {
                Source = BindingSource.Factory,
                Scope = BindingScope.Cached,
                Concrete = typeof(TFactory),
                FactoryValueType = typeof(TValue),
            };
            b.Contracts.Add(typeof(TFactory));
            bindings.Add(b);
            return new BindingBuilder(b);
        }

        // ------------------------------------------------------------------ resolving

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));

        public object Resolve(Type contractType) => ResolveCore(contractType, new InjectContext());

        internal object ResolveCore(Type type, InjectContext context)
        {
            if (TryResolveCore(type, context, out object value)) return value;
            if (context.Optional) return type.IsValueType ? Activator.CreateInstance(type) : null;
            throw new ZenjectException("Unable to resolve " + type.FullName
                                       + (context.Id != null ? " with id '" + context.Id + "'" : "")
                                       + context.Where() + ": no binding found");
        }

        private bool TryResolveCore(Type type, InjectContext context, out object value)
        {
            Binding found = FindUnique(type, context);
            if (found != null)
            {
                value = found.Owner.Provide(found, type, context);
                return true;
            }
            if (IsCollection(type, out Type element))
            {
                List<object> items = ResolveAllCore(element, context, true);
                value = MakeCollection(type, element, items);
                return true;
            }
            if (type == typeof(DiContainer))
            {
                value = this;
                return true;
            }
            value = null;
            return false;
        }

        private Binding FindUnique(Type type, InjectContext context, bool localOnly = false)
        {
            for (DiContainer c = this; c != null; c = localOnly ? null : c.parent)
            {
                List<Binding> matches = c.bindings.Where(b => b.Matches(type, context.Id, context)).ToList();
                if (matches.Count == 0) continue;
                if (matches.Count == 1) return matches[0];
                // Several: a binding whose condition chose this receiver wins over the general ones.
                List<Binding> specific = matches.Where(b => b.HasCondition).ToList();
                if (specific.Count == 1) return specific[0];
                throw new ZenjectException("Found " + matches.Count + " bindings of " + type.FullName
                                           + (context.Id != null ? " with id '" + context.Id + "'" : "")
                                           + context.Where() + " when only one was expected");
            }
            return null;
        }

        // Every binding of the element type, this container first, then its parents (or this container only).
        internal List<object> ResolveAllCore(Type element, InjectContext context, bool includeParents)
        {
            var result = new List<object>();
            for (DiContainer c = this; c != null; c = includeParents ? c.parent : null)
            {
                foreach (Binding b in c.bindings.ToList())
                {
                    if (b.Matches(element, context.Id, context))
                        result.Add(c.Provide(b, element, context));
                }
            }
            return result;
        }

        private static bool IsCollection(Type type, out Type element)
        {
            element = null;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                element = type.GetElementType();
                return true;
            }
            if (!type.IsGenericType) return false;
            Type def = type.GetGenericTypeDefinition();
            if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>)
                || def == typeof(ICollection<>) || def == typeof(IReadOnlyList<>) || def == typeof(IReadOnlyCollection<>))
            {
                element = type.GetGenericArguments()[0];
                return true;
            }
            return false;
        }

        private static object MakeCollection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items) list.Add(item);
            return list;
        }

        // Gets the object of a binding of this container for one of its contracts.
        private object Provide(Binding b, Type contract, InjectContext context)
        {
            if (b.Source == BindingSource.Instance) return b.Instance;

            if (b.Source == BindingSource.Resolve)
            {
                if (b.ConcreteFor(contract) == contract)
                    throw new ZenjectException("FromResolve of " + contract.FullName + " needs To<another type>() to resolve");
                return ResolveCore(b.ConcreteFor(contract), new InjectContext { ObjectType = context.ObjectType, MemberName = context.MemberName });
            }

            if (b.Scope == BindingScope.Cached && b.HasCachedValue) return b.CachedValue;

            Type concrete = b.ConcreteFor(contract);
            object value;
            switch (b.Source)
            {
                case BindingSource.New:
                    value = ProvideNew(b, concrete);
                    break;
                case BindingSource.Prefab:
                case BindingSource.PrefabResource:
                    value = ProvideFromPrefab(b, concrete);
                    break;
                case BindingSource.SubContainer:
                    value = ProvideFromSubContainer(b, contract);
                    break;
                case BindingSource.Factory:
                    value = MakeFactory(b);
                    break;
                default:
                    throw new ZenjectException("Unknown binding source for " + b.Describe(contract));
            }

            if (b.Scope == BindingScope.Cached)
            {
                b.CachedValue = value;
                b.HasCachedValue = true;
            }
            return value;
        }

        private object ProvideNew(Binding b, Type concrete)
        {
            if (b.Scope != BindingScope.Single) return Instantiate(concrete, null);

            var key = (BindingSource.New, concrete, b.ConcreteId);
            if (singletons.TryGetValue(key, out object existing)) return existing;
            // Registered before its members are injected, so members may point back to it.
            return Instantiate(concrete, made => singletons[key] = made);
        }

        private object ProvideFromPrefab(Binding b, Type concrete)
        {
            GameObject go;
            if (b.Scope == BindingScope.Single)
            {
                object key = (PrefabKey(b, concrete), b.ConcreteId);
                if (singletons.TryGetValue(key, out object existing)) go = (GameObject)existing;
                else go = ClonePrefabOf(b, concrete, made => singletons[key] = made); // registered before injection
            }
            else
            {
                go = ClonePrefabOf(b, concrete, null);
            }
            return ComponentOn(go, concrete);
        }

        private static object PrefabKey(Binding b, Type concrete)
        {
            if (b.Source == BindingSource.PrefabResource) return (BindingSource.PrefabResource, b.ResourcePath);
            GameObject source = AsGameObject(b.Prefab);
            if (source != null) return (BindingSource.Prefab, (object)source);
            return (BindingSource.Prefab, (object)concrete); // no prefab: one blank object per concrete type
        }

        private GameObject ClonePrefabOf(Binding b, Type concrete, Action<GameObject> onMade)
        {
            GameObject source = b.Source == BindingSource.PrefabResource ? LoadResource(b.ResourcePath) : AsGameObject(b.Prefab);
            if (source == null) return NewBlankObject(concrete.Name, concrete, onMade);
            return ClonePrefab(source, null, onMade);
        }

        private object ProvideFromSubContainer(Binding b, Type contract)
        {
            GameObject source = AsGameObject(b.Prefab);
            object key = (BindingSource.SubContainer, source != null ? (object)source : contract);
            DiContainer sub;
            if (b.Scope == BindingScope.Single && singletons.TryGetValue(key, out object existing))
            {
                sub = (DiContainer)existing;
            }
            else
            {
                sub = CreateSubContainer();
                if (b.Scope == BindingScope.Single) singletons[key] = sub;
                GameObject go = source != null
                    ? sub.ClonePrefab(source, null, sub.InstallPrefabInstallers)
                    : sub.NewBlankObject(contract.Name, null, made => sub.DefaultParent = made.transform);
                go.AddComponent<ContextRunner>().Run(sub);
            }
            // Only the sub-container's own bindings: its parent holds this very binding.
            Binding inner = sub.FindUnique(contract, new InjectContext(), localOnly: true);
            if (inner == null)
                throw new ZenjectException("The sub-container made from prefab '" + (source != null ? source.name : "(none)")
                                           + "' has no binding of " + contract.FullName + " (its installers did not bind it)");
            return sub.Provide(inner, contract, new InjectContext());
        }

        // The MonoInstallers found on a clone fill the container before the clone's other components are injected.
        private void InstallPrefabInstallers(GameObject go)
        {
            DefaultParent = go.transform; // what the sub-container creates lives under its clone
            foreach (ZenjectBinding binding in go.GetComponentsInChildren<ZenjectBinding>(true)) binding.Bind(this);
            foreach (MonoInstaller installer in go.GetComponentsInChildren<MonoInstaller>(true))
            {
                Inject(installer);
                installer.Container = this;
                installer.InstallBindings();
            }
        }

        private object MakeFactory(Binding b)
        {
            var factory = (IPlaceholderFactory)Instantiate(b.Concrete, null);
            Type valueType = b.FactoryValueType;
            UnityEngine.Object prefab = b.Prefab;
            factory.SetCreator(() =>
            {
                if (prefab == null) return Instantiate(valueType, null);
                GameObject go = InstantiatePrefab(prefab);
                return ComponentOn(go, valueType);
            });
            return factory;
        }

        // Creates the bindings marked NonLazy and injects the instances queued for it (end of an install).
        internal void FinishInstall()
        {
            foreach (Binding b in bindings.ToList())
            {
                if (!b.NonLazy) continue;
                foreach (Type contract in b.Contracts)
                    Provide(b, contract, new InjectContext());
            }
            List<object> queued = injectQueue.ToList();
            injectQueue.Clear();
            foreach (object o in queued) Inject(o);
        }

        // ------------------------------------------------------------------ creating

        private object Instantiate(Type type, Action<object> onMade)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new ZenjectException("Cannot create " + type.FullName + ": it is abstract or an interface (bind it To a concrete type)");
            if (type.ContainsGenericParameters)
                throw new ZenjectException("Cannot create the open generic type " + type.FullName);

            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = NewBlankObject(type.Name, null, null, keepInactive: true);
                Component c = go.AddComponent(type);
                onMade?.Invoke(c);
                Inject(c);
                go.SetActive(true);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                onMade?.Invoke(so);
                Inject(so);
                return so;
            }
            if (typeof(Object).IsAssignableFrom(type))
                throw new ZenjectException("Cannot create the Unity object " + type.FullName + " with new; bind it from a prefab or an instance");

            if (!underConstruction.Add(type))
                throw new ZenjectException("Circular dependency: " + type.FullName + " needs itself in its constructor");
            object made;
            try
            {
                TypeInjectInfo info = TypeInjectInfo.Of(type);
                if (info.Constructor == null)
                {
                    if (!type.IsValueType)
                        throw new ZenjectException("Cannot create " + type.FullName + ": no usable constructor");
                    made = Activator.CreateInstance(type);
                }
                else
                {
                    object[] args = info.ConstructorParams.Select(p => ResolveParam(p, type)).ToArray();
                    made = Invoke(() => info.Constructor.Invoke(args));
                }
            }
            finally
            {
                underConstruction.Remove(type);
            }
            onMade?.Invoke(made);
            Inject(made);
            return made;
        }

        private object ResolveParam(InjectParam p, Type receiver)
        {
            if (p.HasDefault)
                return TryResolveCore(p.Type, p.ContextFor(receiver), out object found) ? found : p.DefaultValue;
            return ResolveCore(p.Type, p.ContextFor(receiver));
        }

        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // A new GameObject under the default parent; with a component type, that component is added and injected.
        private GameObject NewBlankObject(string name, Type component, Action<GameObject> onMade, bool keepInactive = false)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            Transform under = DefaultParent;
            if (under != null) go.transform.SetParent(under, false);
            onMade?.Invoke(go);
            if (component != null && typeof(Component).IsAssignableFrom(component) && !component.IsAbstract)
                Inject(go.AddComponent(component));
            if (!keepInactive) go.SetActive(true);
            return go;
        }

        // Clones a prefab while it is inactive, injects every MonoBehaviour of the clone, then activates it,
        // so that Awake/OnEnable/Start already see their injected members.
        private GameObject ClonePrefab(GameObject source, Transform under, Action<GameObject> beforeInject)
        {
            under = under ?? DefaultParent;
            bool wasActive = source.activeSelf;
            if (wasActive) source.SetActive(false);
            GameObject clone;
            try
            {
                clone = under != null ? (GameObject)Object.Instantiate(source, under) : (GameObject)Object.Instantiate(source);
            }
            finally
            {
                if (wasActive) source.SetActive(true);
            }
            beforeInject?.Invoke(clone);
            InjectGameObject(clone, true);
            if (wasActive) clone.SetActive(true);
            return clone;
        }

        private object ComponentOn(GameObject go, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            if (type == typeof(Transform)) return go.transform;
            Component found = go.GetComponentInChildren(type, true);
            if (found != null) return found;
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // A prefab with no file is a blank GameObject: the bound component goes on it.
                Component added = go.AddComponent(type);
                Inject(added);
                return added;
            }
            throw new ZenjectException("The object '" + go.name + "' has no component of type " + type.FullName);
        }

        private static GameObject AsGameObject(Object prefab)
        {
            if (prefab == null) return null;
            if (prefab is GameObject go) return go;
            if (prefab is Component c) return c.gameObject;
            throw new ZenjectException("Expected a prefab (GameObject or component) but got " + prefab.GetType().FullName);
        }

        private static GameObject LoadResource(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            return Resources.Load(path) as GameObject;
        }

        public GameObject InstantiatePrefab(Object prefab)
        {
            GameObject source = AsGameObject(prefab);
            if (source == null) throw new ZenjectException("InstantiatePrefab was given a null prefab");
            return ClonePrefab(source, null, null);
        }

        public GameObject InstantiatePrefabResource(string resourcePath)
        {
            GameObject source = LoadResource(resourcePath);
            if (source == null)
            {
                // No file under Resources: a blank GameObject named after it stands for the prefab.
                string name = resourcePath == null ? "Prefab" : resourcePath.Substring(resourcePath.LastIndexOf('/') + 1);
                return NewBlankObject(name, null, null);
            }
            return ClonePrefab(source, null, null);
        }

        public TComponent InstantiateComponent<TComponent>(GameObject gameObject) where TComponent : Component
            => (TComponent)InstantiateComponent(typeof(TComponent), gameObject);

        public Component InstantiateComponent(Type componentType, GameObject gameObject)
        {
            if (componentType == null) throw new ZenjectException("InstantiateComponent was given a null type");
            if (!typeof(Component).IsAssignableFrom(componentType))
                throw new ZenjectException("InstantiateComponent: " + componentType.FullName + " is not a component");
            if (gameObject == null) throw new ZenjectException("InstantiateComponent of " + componentType.FullName + " on a null GameObject");
            Component c = gameObject.AddComponent(componentType);
            if (c == null) throw new ZenjectException("Could not add " + componentType.FullName + " to '" + gameObject.name + "'");
            Inject(c);
            return c;
        }

        // ------------------------------------------------------------------ injecting

        public void InjectGameObject(GameObject gameObject) => InjectGameObject(gameObject, true);

        // recursive: also the components of the children (inactive ones included).
        public void InjectGameObject(GameObject gameObject, bool recursive) => InjectGameObject(gameObject, recursive, null);

        // A GameObjectContext below has its part injected from a sub-container of its own bindings and installers.
        private void InjectGameObject(GameObject gameObject, bool recursive, GameObjectContext own)
        {
            if (gameObject == null) throw new ZenjectException("InjectGameObject was given a null GameObject");
            MonoBehaviour[] behaviours = recursive
                ? gameObject.GetComponentsInChildren<MonoBehaviour>(true)
                : gameObject.GetComponents<MonoBehaviour>();
            List<GameObjectContext> contexts = recursive
                ? gameObject.GetComponentsInChildren<GameObjectContext>(true).Where(c => c != own).ToList() : new List<GameObjectContext>();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb == null || mb is Context || mb is MonoInstaller || mb is ContextRunner || mb is GameObjectContext) continue;
                if (contexts.Any(c => mb.transform.IsChildOf(c.transform))) continue;
                Inject(mb);
            }
            foreach (GameObjectContext c in contexts.Where(c => !contexts.Any(o => o != c && c.transform.IsChildOf(o.transform))))
            {
                DiContainer sub = CreateSubContainer();
                sub.InstallPrefabInstallers(c.gameObject);
                sub.InjectGameObject(c.gameObject, true, c);
                c.gameObject.AddComponent<ContextRunner>().Run(sub);
            }
        }

        // Fills the [Inject] fields and properties of an object (base classes first), then calls its [Inject] methods.
        public void Inject(object injectable)
        {
            if (injectable == null) throw new ZenjectException("Inject was given a null object");
            Type type = injectable.GetType();
            TypeInjectInfo info = TypeInjectInfo.Of(type);

            foreach (InjectMember m in info.Members)
            {
                object value = ResolveCore(m.Type, m.ContextFor(type));
                if (value == null && m.Optional) continue;
                m.Set(injectable, value);
            }
            foreach (InjectMethod method in info.Methods)
            {
                object[] args = method.Params.Select(p => ResolveParam(p, type)).ToArray();
                Invoke(() => method.Method.Invoke(injectable, args));
            }
        }

        // The objects of this container's own bindings of a type (for the context runner: IInitializable, ITickable, IDisposable).
        internal List<T> ResolveLocal<T>()
        {
            return ResolveAllCore(typeof(T), new InjectContext(), false).Distinct(ReferenceEqualityComparer.Instance).OfType<T>().ToList();
        }
    }
}
