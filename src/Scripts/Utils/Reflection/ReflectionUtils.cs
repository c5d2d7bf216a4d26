using System;
using System.Collections.Generic;
using System.Reflection;

// The project's instance-field lookup by reflection: the values of an object's fields (its own and its base
// classes', whatever their access) that hold a T. The breakdown controllers collect their breakdowns this way.
namespace TellaDor.Reflection
{
    public static class ReflectionUtils
    {
        public static List<T> GetAllFields<T>(object obj)
        {
            List<T> values = new List<T>();
            if (obj == null)
                return values;

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (!typeof(T).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAssignableFrom(typeof(T)))
                        continue;
                    object value = field.GetValue(obj);
                    if (value is T)
                        values.Add((T)value);
                }
            }
            return values;
        }
    }
}
