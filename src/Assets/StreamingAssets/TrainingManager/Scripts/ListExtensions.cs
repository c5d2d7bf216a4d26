using System.Collections.Generic;

/// <summary>
/// Checked add and remove on lists (the list forms of DictionaryExtensions.AddWithCheck/RemoveWithCheck): an item is
/// added only if the list does not hold it yet, and each answers whether the list changed.
/// </summary>
public static class ListExtensions
{
    public static bool AddWithCheck<T>(this List<T> me, T item)
    {
        if (item == null || me.Contains(item)) return false;
        me.Add(item);
        return true;
    }

    public static bool RemoveWithCheck<T>(this List<T> me, T item)
    {
        if (item == null) return false;
        return me.Remove(item);
    }
}
