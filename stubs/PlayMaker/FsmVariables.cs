// Stand-in for PlayMaker (HutongGames.PlayMaker): the variables of one FSM, and the global ones, found by name.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmVariables
    {
        private readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

        // Variables every FSM sees; an FSM's own variable of the same name hides the global one.
        public static FsmVariables GlobalVariables { get; } = new FsmVariables();

        // Declares a variable under its Name (replacing one of the same name) and returns it.
        public T Add<T>(T variable) where T : NamedVariable
        {
            variable.UseVariable = true;
            lock (variables)
                variables[variable.Name ?? ""] = variable;
            return variable;
        }

        // Copies every variable into target; map records which copy stands for which original.
        internal void CopyInto(FsmVariables target, Dictionary<NamedVariable, NamedVariable> map)
        {
            lock (variables)
            {
                foreach (KeyValuePair<string, NamedVariable> pair in variables)
                {
                    NamedVariable copy = pair.Value.Copy();
                    map[pair.Value] = copy;
                    target.variables[pair.Key] = copy;
                }
            }
        }

        // The variable of that name (own, then global); null when none is declared.
        internal NamedVariable Find(string name)
        {
            if (name == null)
                return null;
            lock (variables)
            {
                if (variables.TryGetValue(name, out NamedVariable own))
                    return own;
            }
            return this == GlobalVariables ? null : GlobalVariables.Find(name);
        }

        public FsmBool GetFsmBool(string name) => Get(name, n => new FsmBool(n));

        public FsmGameObject GetFsmGameObject(string name) => Get(name, n => new FsmGameObject(n));

        public FsmObject GetFsmObject(string name) => Get(name, n => new FsmObject(n));

        public FsmString GetFsmString(string name) => Get(name, n => new FsmString(n));

        // A variable asked for and not declared yet is declared here, so that what is written to it can be read back.
        // A variable of that name but of another kind gives null.
        private T Get<T>(string name, System.Func<string, T> create) where T : NamedVariable
        {
            NamedVariable found = Find(name);
            if (found != null)
                return found as T;
            return Add(create(name ?? ""));
        }
    }
}
