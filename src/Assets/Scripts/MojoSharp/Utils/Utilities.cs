/*
 * Type tests on boxed objects: generic List detection, numeric and boolean checks, and exact
 * runtime type equality.
 */
using System.Collections;
using System.Collections.Generic;

namespace MojoSharp.Utils
{
    public static class Utilities
    {
        public static bool IsList(this object o)
        {
            if (o == null) return false;
            // Only a List<T> passes, because the generic definition must be List<>; arrays and
            // other IList types give false.
            return o is IList &&
                   o.GetType().IsGenericType &&
                   o.GetType().GetGenericTypeDefinition().IsAssignableFrom(typeof(List<>));
        }

        public static bool IsNumber(this object value)
        {
            return value is sbyte
                   || value is byte
                   || value is short
                   || value is ushort
                   || value is int
                   || value is uint
                   || value is long
                   || value is ulong
                   || value is float
                   || value is double
                   || value is decimal;
        }

        public static bool IsBoolean(this object value)
        {
            return value is bool;
        }

        public static bool SameType(this object a, object b)
        {
            // Exact runtime types are compared, so a boxed int and a boxed float differ, and a
            // null on either side throws NullReferenceException.
            return a.GetType() == b.GetType();
        }
    }
}
