// The project's reflection helpers, one more lookup: the values of the static fields of a type that hold a T (MenuKey's keys).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TellaDor
{
    public static partial class ReflectionUtils
    {
        public static List<T> GetAllStaticFields<T>(Type type)
        {
            var values = new List<T>();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (typeof(T).IsAssignableFrom(field.FieldType))
                    values.Add((T)field.GetValue(null));
            }
            return values;
        }
    }
}
