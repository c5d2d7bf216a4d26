/*
 * Builds once, in the static constructor, a map from each concrete subclass of Class to the names
 * of its public methods marked with ClassMethod, and answers every lookup from that cached map.
 */
using System.Collections.Generic;
using MojoSharp.Machine;
using MojoSharp.Utils;

namespace MojoSharp.Common
{
    public class AvaliableClassMethods
    {
        private static readonly Dictionary<string, List<string>> avaliableMethods;

        static AvaliableClassMethods()
        {
            avaliableMethods = new Dictionary<string, List<string>>();
            var types = ReflectionUtils.GetSubTypesOfType(typeof(Class));
            foreach (var type in types)
            {
                avaliableMethods[type.Name] = ReflectionUtils.GetMethodsNamesWithAttribute<ClassMethod>(type);
            }
        }

        public static List<string> GetAvaliableObjects()
        {
            return new List<string>(avaliableMethods.Keys);
        }

        public static List<string> GetAvaliableMethods(string obj)
        {
            // Throws KeyNotFoundException for an unknown name and returns the cached list itself,
            // so changes made by callers alter the map.
            return avaliableMethods[obj];
        }


    }
}
