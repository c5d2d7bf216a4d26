using System.Collections.Generic;
using System.Linq;

// The project's layered cache table: entries are added at the current depth, so everything added since a depth was
// entered (ClearFromCurrentDepth) can be dropped while the entries of outer depths stay.
namespace ResourceSystem.AssetBundleSystem
{
    public class CacheCollection<T>
    {
        private readonly Dictionary<string, T> items = new Dictionary<string, T>();
        private readonly Dictionary<string, int> depthOf = new Dictionary<string, int>();
        private int depth;

        public T this[string key] { get { return items[key]; } }

        public bool ContainsKey(string key) => items.ContainsKey(key);

        public void Add(string key, T item)
        {
            items.Add(key, item);
            depthOf.Add(key, depth);
        }

        public void Remove(string key)
        {
            items.Remove(key);
            depthOf.Remove(key);
        }

        public IEnumerable<T> Values => items.Values.ToList();

        public IEnumerable<T> ValuesFromCurrentDepth =>
            items.Where(pair => depthOf[pair.Key] >= depth).Select(pair => pair.Value).ToList();

        public IEnumerable<KeyValuePair<string, T>> GetEnumerable() => items.ToList();

        public void IncreaseDepth() => depth++;

        public void DecreaseDepth()
        {
            if (depth > 0)
                depth--;
        }

        public void Clear()
        {
            items.Clear();
            depthOf.Clear();
        }

        public void ClearFromCurrentDepth()
        {
            foreach (string key in depthOf.Where(pair => pair.Value >= depth).Select(pair => pair.Key).ToList())
                Remove(key);
        }
    }
}
