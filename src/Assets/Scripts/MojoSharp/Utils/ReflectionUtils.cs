/*
 * Reflection helpers that find concrete subclasses of a type and collect its public methods that
 * carry a given attribute. The results come back as MethodInfo objects, as names, or as a map from
 * "Type.Method" to the attribute instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MojoSharp.Utils
{
    public static class ReflectionUtils
    {
        public static List<Type> GetSubTypesOfType(Type type)
        {
            // Only the assembly that defines the base type is searched; abstract classes and the
            // base type itself are left out, while indirect subclasses are included.
            return Assembly.GetAssembly(type).GetTypes()
                .Where(myType => myType.IsClass && !myType.IsAbstract && 
                                 myType.IsSubclassOf(type)).ToList();
        }

        public static List<MethodInfo> GetMethodsWithAttribute<T>(Type type)
            where T : Attribute
        {
            var methods = new List<MethodInfo>();
            var objectMethods = type.GetMethods();
            foreach (MethodInfo objectMethod in objectMethods)
            {
                // Passing true also returns attributes inherited from overridden base methods;
                // GetMethods already includes inherited public methods, both instance and static.
                var attrs = objectMethod.GetCustomAttributes(true);
                foreach (object attr in attrs)
                {
                    if (attr is T)
                        methods.Add(objectMethod);
                }
            }

            return methods;
        }

        public static Dictionary<string, T> GetMethodAttribute<T>(Type type)
            where T : Attribute
        {
            var methods = new Dictionary<string, T>();
            var objectMethods = type.GetMethods();
            foreach (MethodInfo objectMethod in objectMethods)
            {
                var attrs = objectMethod.GetCustomAttributes(true);
                foreach (object attr in attrs)
                {
                    if (attr is T)
                        methods[$"{type.Name}.{objectMethod.Name}"] = attr as T;
                }
            }

            return methods;
        }

        public static List<string> GetMethodsNamesWithAttribute<T>(Type type) where T : Attribute
        {
            return GetMethodsWithAttribute<T>(type).Select(m => m.Name).ToList();
        }
    }
}
