// Stand-in for Zenject's ModestTree helpers: Assert and the LINQ extensions src calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
    public static class Assert
    {
        // Throws when the condition is false; the message is formatted with the arguments.
        public static void That(bool condition, string message, params object[] args)
        {
            if (condition) return;
            string text = args == null || args.Length == 0 ? message : string.Format(message, args);
            throw new Zenject.ZenjectException("Assert hit! " + text);
        }
    }

    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> sequence) => !sequence.Any();
    }
}
