using System.Collections.Generic;

// The project's sequence helper: drops the elements equal to the one just before them (a route's lane ids become
// the list of lanes it goes through, in order).
public static class SequenceExtensions
{
    public static IEnumerable<T> DistinctAdjacent<T>(this IEnumerable<T> source)
    {
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        bool first = true;
        T previous = default(T);
        foreach (T item in source)
        {
            if (first || !comparer.Equals(item, previous))
                yield return item;
            previous = item;
            first = false;
        }
    }
}
