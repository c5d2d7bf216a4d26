using System.Collections.Generic;
using System.Linq;

/// <summary>  
/// Class model to create extensions methods of C# Dictionary class.  
/// </summary>  
public static class DictionaryExtensions
{
    public static Dictionary<K, V> MergeLeft<K, V>(this Dictionary<K, V> me, params IDictionary<K, V>[] others)
    {
        var result = new Dictionary<K, V>(me, me.Comparer);
        foreach (IDictionary<K, V> dictionary in new List<IDictionary<K, V>> { me }.Concat(others))
        {
            foreach (KeyValuePair<K, V> item in dictionary)
            {
                result[item.Key] = item.Value;
            }
        }

        return result;
    }



    public static T Get<T>(this IDictionary<string, object> dictionary, string key)
    {
        return (T)dictionary[key];
    }

    public static bool TryGet<T>(this IDictionary<string, object> dictionary, string key, out T value)
    {
        if (dictionary.TryGetValue(key, out object valueObj))
        {
            if (valueObj is T)
            {
                value = (T)valueObj;
                return true;
            }
        }

        value = default(T);
        return false;
    }

    public static void Set(this IDictionary<string, object> dictionary, string key, object value)
    {
        dictionary[key] = value;
    }


    /// <summary>  
    /// This extension method is used to add the item in dictionary.  
    /// </summary>  
    /// <typeparam name="K">A generic type parameter</typeparam>  
    /// <typeparam name="V">A generic type parameter</typeparam>  
    /// <param name="me">A Dictionary object who's calling this method.</param>  
    /// <param name="key">A generic object representing the key to insert.</param>  
    /// <param name="data">A generic object representing the data to insert.</param>  
    /// <returns></returns>  
    public static bool AddWithCheck<K, V>(this IDictionary<K, V> me, K key, V data)
    {
        if (me.ContainsKey(key)) return false;
        me.Add(key, data);
        return true;
    }

    /// <summary>  
    /// This extension method is used to remove the item in dictionary if this dictionary contains the key.  
    /// </summary>  
    /// <typeparam name="K">A generic type parameter</typeparam>  
    /// <typeparam name="V">A generic type parameter</typeparam>  
    /// <param name="me">A Dictionary object who's calling this method.</param>  
    /// <param name="key">A generic object representing the key to remove.</param>  
    /// <returns></returns>  
    public static bool RemoveWithCheck<K, V>(this IDictionary<K, V> me, K key)
    {
        if (!me.ContainsKey(key)) return false;
        me.Remove(key);
        return true;
    }

    public static V[] GetValueArray<K, V>(this IDictionary<K, V> me)
    {
        return me.Values.ToArray();
    }
}
