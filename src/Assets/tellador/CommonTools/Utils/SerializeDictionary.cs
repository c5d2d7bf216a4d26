using System;
using System.Collections.Generic;

// The project's serializable dictionary: the keyed tables of the scenery settings (shadows, Enviro presets,
// modifiers, vegetation), optionally with the key comparer the setting defines.
namespace Assets.tellador.CommonTools.Utils
{
    [Serializable]
    public class SerializeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializeDictionary()
        {
        }

        public SerializeDictionary(IEqualityComparer<TKey> comparer) : base(comparer)
        {
        }
    }
}
