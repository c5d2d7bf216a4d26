// Stand-in for PlayMaker (HutongGames.PlayMaker): FSM events and where an action sends them.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    // An event is known by its name; one instance per name, shared by every FSM.
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

        // Sent by an FSM to itself when every action of the active state has finished.
        public static FsmEvent Finished => GetFsmEvent("FINISHED");

        public FsmEvent(string name)
        {
            Name = name ?? "";
        }

        public string Name { get; }

        public static FsmEvent GetFsmEvent(string name)
        {
            if (name == null)
                return null;
            lock (events)
            {
                if (!events.TryGetValue(name, out FsmEvent ev))
                {
                    ev = new FsmEvent(name);
                    events.Add(name, ev);
                }
                return ev;
            }
        }

        public static bool IsNullOrEmpty(FsmEvent fsmEvent) => fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name);

        public override string ToString() => Name;
    }

    // The receivers of an event sent by an action. A null target means the action's own FSM.
    public class FsmEventTarget
    {
        public enum EventTarget
        {
            Self,
            GameObject,
            GameObjectFSM,
            BroadcastAll
        }

        public EventTarget target;

        // For GameObject and GameObjectFSM: the GameObject whose FSMs receive the event.
        public FsmOwnerDefault gameObject = new FsmOwnerDefault();

        // For GameObjectFSM: the name of the receiving FSM.
        public FsmString fsmName = new FsmString();

        // For BroadcastAll: leave out the sender's own FSM.
        public bool excludeSelf;

        internal FsmEventTarget Copy(System.Func<NamedVariable, NamedVariable> copyVariable) => new FsmEventTarget
        {
            target = target,
            gameObject = gameObject?.Copy(copyVariable),
            fsmName = (FsmString)copyVariable(fsmName),
            excludeSelf = excludeSelf
        };
    }
}
