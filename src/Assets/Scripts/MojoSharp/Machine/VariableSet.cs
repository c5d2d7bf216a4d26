/*
 * Keeps a script's named variables in a string-to-string dictionary that Init creates and Destroy
 * clears and drops; between Destroy and the next Init every other method dereferences a null
 * dictionary.
 */
using System.Collections.Generic;

namespace MojoSharp.Machine
{
    public class VariableSet : IVirtualMachineComponent
    {
        private Dictionary<string, string> variables;

        public void Init()
        {
            Destroy();
            variables = new Dictionary<string, string>();
        }

        public void Declare(string variable)
        {
            // Existing values are left untouched; only a missing name gets an empty string.
            if (!Contains(variable)) Set(variable, string.Empty);
        }

        public bool Contains(string variable)
        {
            return variables.ContainsKey(variable);
        }

        public string Get(string variable)
        {
            return variables[variable];
        }

        public void Set(string variable, object value)
        {
            // Every value is stored as its ToString text, so 5 is kept as "5"; a null value throws
            // NullReferenceException.
            variables[variable] = value.ToString();
        }

        public List<string> Log()
        {
            var result = new List<string>();
            result.Add(variables.Count.ToString());
            foreach (string key in variables.Keys)
            {
                result.Add(key + ": " + variables[key]);
            }
            return result;
        }

        public void Destroy()
        {
            variables?.Clear();
            variables = null;
        }
    }
}
