// Stand-in for Zenject: a binding (contract -> how to get the object) and the fluent calls that shape it.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum BindingSource
    {
        New,            // the container constructs the concrete type (a component goes on a new GameObject)
        Instance,       // a given object
        Prefab,         // a clone of a prefab, then the concrete component on it
        PrefabResource, // as Prefab, the prefab loaded from Resources
        Resolve,        // another resolve of the concrete type in the same container
        SubContainer,   // a clone of a prefab whose installers fill a child container, resolved there
        Factory,        // a Factory<T> subclass whose Create makes T (BindFactory)
    }

    internal enum BindingScope
    {
        Transient, // a new object on each resolve
        Single,    // one object per container, shared by every binding of the same concrete type and source
        Cached,    // one object for this binding
    }

    internal sealed class Binding
    {
        public readonly DiContainer Owner;
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete;                 // null: each contract is its own concrete type
        public object Id;
        public object ConcreteId;             // AsSingle(id): singles of one concrete type are shared only under the same id
        public Type InjectedInto;             // WhenInjectedInto: the receiving type must derive from it
        public BindingSource Source = BindingSource.New;
        public BindingScope Scope = BindingScope.Transient;
        public object Instance;
        public UnityEngine.Object Prefab;
        public string ResourcePath;
        public Type FactoryValueType;         // for BindFactory: the type the factory creates
        public bool NonLazy;
        public object CachedValue;
        public bool HasCachedValue;

        public Binding(DiContainer owner)
        {
            Owner = owner;
        }

        public bool HasCondition => InjectedInto != null;

        public bool Matches(Type contract, object id, InjectContext context)
        {
            if (!Contracts.Contains(contract)) return false;
            if (!Equals(Id, id)) return false;
            if (InjectedInto != null)
            {
                if (context?.ObjectType == null || !InjectedInto.IsAssignableFrom(context.ObjectType)) return false;
            }
            return true;
        }

        public Type ConcreteFor(Type contract) => Concrete ?? contract;

        public string Describe(Type contract)
        {
            string s = contract.FullName;
            if (Concrete != null && Concrete != contract) s += " -> " + Concrete.FullName;
            if (Id != null) s += " (id '" + Id + "')";
            return s;
        }
    }

    // The fluent calls after Bind, BindInstance, BindAllInterfaces, BindSignal and BindFactory.
    public class BindingBuilder
    {
        internal readonly Binding binding;

        internal BindingBuilder(Binding binding)
        {
            this.binding = binding;
        }

        internal BindingBuilder Instance(object instance)
        {
            binding.Source = BindingSource.Instance;
            binding.Instance = instance;
            return this;
        }

        public BindingBuilder To<TConcrete>() => To(typeof(TConcrete));

        public BindingBuilder To(Type concreteType)
        {
            if (concreteType == null) throw new ZenjectException("To(null) in a binding of " + ContractNames());
            foreach (Type c in binding.Contracts)
            {
                if (!c.IsAssignableFrom(concreteType))
                    throw new ZenjectException("Cannot bind " + c.FullName + " to " + concreteType.FullName + ": it does not derive from it");
            }
            binding.Concrete = concreteType;
            return this;
        }

        public BindingBuilder WithId(object id)
        {
            binding.Id = id;
            return this;
        }

        public BindingBuilder AsSingle()
        {
            // A given instance stays what it is; AsSingle only says there is one.
            if (binding.Source != BindingSource.Instance) binding.Scope = BindingScope.Single;
            return this;
        }

        public BindingBuilder AsSingle(object concreteIdentifier)
        {
            binding.ConcreteId = concreteIdentifier;
            return AsSingle();
        }

        public BindingBuilder AsTransient()
        {
            binding.Scope = BindingScope.Transient;
            return this;
        }

        public BindingBuilder NonLazy()
        {
            binding.NonLazy = true;
            return this;
        }

        public BindingBuilder WhenInjectedInto<T>() => WhenInjectedInto(typeof(T));

        public BindingBuilder WhenInjectedInto(Type receiverType)
        {
            binding.InjectedInto = receiverType;
            return this;
        }

        public BindingBuilder FromPrefab(UnityEngine.Object prefab)
        {
            if (binding.Source == BindingSource.Factory)
            {
                binding.Prefab = prefab;
                binding.ResourcePath = null;
                return this;
            }
            binding.Source = BindingSource.Prefab;
            binding.Prefab = prefab;
            return this;
        }

        public BindingBuilder FromPrefabResource(string resourcePath)
        {
            binding.Source = BindingSource.PrefabResource;
            binding.ResourcePath = resourcePath;
            return this;
        }

        public BindingBuilder FromResolve()
        {
            binding.Source = BindingSource.Resolve;
            return this;
        }

        public SubContainerBuilder FromSubContainerResolve() => new SubContainerBuilder(this);

        // BindIFactory<...>().FromFactory<TFactory>(): the factory is made once by the container.
        public BindingBuilder FromFactory<TFactory>()
        {
            To(typeof(TFactory));
            binding.Source = BindingSource.New;
            binding.Scope = BindingScope.Cached;
            return this;
        }

        private string ContractNames() => string.Join(", ", binding.Contracts.ConvertAll(t => t.FullName));
    }

    // FromSubContainerResolve().ByPrefab(prefab)
    public class SubContainerBuilder
    {
        private readonly BindingBuilder parent;

        internal SubContainerBuilder(BindingBuilder parent)
        {
            this.parent = parent;
        }

        public BindingBuilder ByPrefab(UnityEngine.Object prefab)
        {
            parent.binding.Source = BindingSource.SubContainer;
            parent.binding.Prefab = prefab;
            return parent;
        }
    }
}
