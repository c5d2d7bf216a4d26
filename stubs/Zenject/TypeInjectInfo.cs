// Stand-in for Zenject: what the container fills in a type (constructor, fields, properties, methods), read once by reflection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    internal class InjectParam
    {
        public Type Type;
        public object Id;
        public bool Optional;
        public string Name;
        public bool HasDefault;
        public object DefaultValue;

        public InjectContext ContextFor(Type receiver)
            => new InjectContext { ObjectType = receiver, Id = Id, Optional = Optional, MemberName = Name };
    }

    internal sealed class InjectMember : InjectParam
    {
        public FieldInfo Field;
        public PropertyInfo Property;

        public void Set(object target, object value)
        {
            if (Field != null) Field.SetValue(target, value);
            else Property.SetValue(target, value);
        }
    }

    internal sealed class InjectMethod
    {
        public MethodInfo Method;
        public List<InjectParam> Params;
    }

    internal sealed class TypeInjectInfo
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly ConcurrentDictionary<Type, TypeInjectInfo> cache = new ConcurrentDictionary<Type, TypeInjectInfo>();

        public ConstructorInfo Constructor;
        public List<InjectParam> ConstructorParams = new List<InjectParam>();
        public readonly List<InjectMember> Members = new List<InjectMember>();
        public readonly List<InjectMethod> Methods = new List<InjectMethod>();

        public static TypeInjectInfo Of(Type type) => cache.GetOrAdd(type, Read);

        private static TypeInjectInfo Read(Type type)
        {
            var info = new TypeInjectInfo();
            info.ReadConstructor(type);

            // Base classes first, so their members are filled before the derived ones.
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);

            var seenMethods = new HashSet<MethodInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    InjectMarkAttribute mark = f.GetCustomAttribute<InjectMarkAttribute>(true);
                    if (mark == null) continue;
                    info.Members.Add(new InjectMember { Field = f, Type = f.FieldType, Id = mark.Id, Optional = mark.Optional, Name = f.Name });
                }
                foreach (PropertyInfo p in t.GetProperties(Declared))
                {
                    InjectMarkAttribute mark = p.GetCustomAttribute<InjectMarkAttribute>(true);
                    if (mark == null) continue;
                    if (p.GetSetMethod(true) == null)
                        throw new ZenjectException("The [Inject] property " + type.FullName + "." + p.Name + " has no setter");
                    info.Members.Add(new InjectMember { Property = p, Type = p.PropertyType, Id = mark.Id, Optional = mark.Optional, Name = p.Name });
                }
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.GetCustomAttribute<InjectMarkAttribute>(true) == null) continue;
                    // A virtual [Inject] method and its overrides run once (the call dispatches to the override).
                    MethodInfo root = m.GetBaseDefinition();
                    if (!seenMethods.Add(root)) continue;
                    if (m.ContainsGenericParameters)
                        throw new ZenjectException("The [Inject] method " + type.FullName + "." + m.Name + " is generic");
                    info.Methods.Add(new InjectMethod { Method = m, Params = m.GetParameters().Select(ParamOf).ToList() });
                }
            }
            return info;
        }

        // The [Inject] constructor; otherwise the only public one; otherwise the public one with the fewest parameters
        // (e.g. ExerciseConfiguration: () for the container, (IExerciseTemplate) for code that news it).
        private void ReadConstructor(Type type)
        {
            if (type.IsAbstract || type.IsInterface) return;
            ConstructorInfo[] all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo chosen = all.FirstOrDefault(c => c.GetCustomAttribute<InjectMarkAttribute>() != null);
            if (chosen == null)
            {
                ConstructorInfo[] pub = all.Where(c => c.IsPublic).ToArray();
                if (pub.Length == 1) chosen = pub[0];
                else if (pub.Length > 1) chosen = pub.OrderBy(c => c.GetParameters().Length).First();
                else if (all.Length == 1) chosen = all[0];
            }
            Constructor = chosen;
            if (chosen != null) ConstructorParams = chosen.GetParameters().Select(ParamOf).ToList();
        }

        private static InjectParam ParamOf(ParameterInfo p)
        {
            InjectMarkAttribute mark = p.GetCustomAttribute<InjectMarkAttribute>(true);
            return new InjectParam
            {
                Type = p.ParameterType,
                Id = mark?.Id,
                Optional = (mark?.Optional ?? false) || p.HasDefaultValue,
                Name = p.Name,
                HasDefault = p.HasDefaultValue,
                DefaultValue = p.HasDefaultValue ? p.DefaultValue : null,
            };
        }
    }
}
