using System;
using System.Collections.Generic;
using System.Reflection;

// The project's field lookups by reflection: every public static field of a type that holds a value of that type
// (the typed-enumeration classes TelemetryId and StatisticId list their members this way).
namespace TellaDor
{
    public static partial class ReflectionUtils
    {
        public static List<T> GetAllPublicStaticFieldsInType<T>()
        {
            List<T> values = new List<T>();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (typeof(T).IsAssignableFrom(field.FieldType))
                {
                    object value = field.GetValue(null);
                    if (value != null)
                        values.Add((T)value);
                }
            }
            return values;
        }
    }
}
