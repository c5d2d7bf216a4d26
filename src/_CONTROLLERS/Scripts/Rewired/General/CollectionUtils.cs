using System.Collections.Generic;
using System.Linq;

// The project's collection helpers: set every value of a dictionary, drop the null entries of a list (also called as
// an extension), pick one element at random.
public static class CollectionUtils
{
    public static void SetValueToAll<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TValue value)
    {
        foreach (TKey key in dictionary.Keys.ToList())
            dictionary[key] = value;
    }

    public static void RemoveAllNulls<T>(this List<T> list)
    {
        if (list == null)
            return;
        list.RemoveAll(item => ObjectUtil.IsNull(item));
    }

    public static T RandomPick<T>(IList<T> collection)
    {
        return collection[UnityEngine.Random.Range(0, collection.Count)];
    }
}
