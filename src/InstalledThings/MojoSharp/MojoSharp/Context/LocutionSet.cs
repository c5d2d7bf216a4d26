/*
 * Maps aliases to locution strings and keeps the first value declared for each alias. Init creates
 * the map and must run before any other call; Destroy drops the map.
 */
using MojoSharp.Machine;
using System.Collections.Generic;
using System.Linq;


namespace MojoSharp.Context
{
    public class LocutionSet : IVirtualMachineComponent
    {
        private Dictionary<string, string> locutions;

        public void Init()
        {
            locutions = new Dictionary<string, string>();
        }

        public void Declare(string alias, string locution)
        {
            // Declaring an alias that already exists is ignored, so the original locution stays.
            if (Contains(alias))
                return;

            locutions.Add(alias, locution);
        }

        public int Count()
        {
            return locutions.Count;
        }

        public string GetValue(string id)
        {
            // An unknown id returns null instead of throwing.
            return Contains(id) ? locutions[id] : null;
        }

        public List<string> GetAllLocutions()
        {
            return locutions.Values.ToList();
        }
        
        public bool Contains(string alias)
        {
            return locutions.ContainsKey(alias);
        }

        public void Destroy()
        {
            locutions?.Clear();
            locutions = null;
        }

        public List<string> Log()
        {
            var message = new List<string>();

            // The log starts with the entry count, followed by one "alias: locution" line per
            // entry.
            message.Add(locutions.Count.ToString());

            foreach (string id in locutions.Keys)
            {
                message.Add(id + ": " + locutions[id]);
            }

            return message;
        }
    }
}
