// Stand-in for PlayMaker (HutongGames.PlayMaker): a state (its actions and outgoing transitions) and a transition.
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        private readonly List<FsmStateAction> actions = new List<FsmStateAction>();
        private readonly List<FsmTransition> transitions = new List<FsmTransition>();

        internal FsmState(Fsm fsm, string name)
        {
            Fsm = fsm;
            Name = name;
        }

        public Fsm Fsm { get; }

        public string Name { get; }

        public FsmStateAction[] Actions => actions.ToArray();

        public FsmTransition[] Transitions => transitions.ToArray();

        // Adds an action set up by the caller (Reset is not called).
        public FsmState AddAction(FsmStateAction action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            actions.Add(action);
            return this;
        }

        // Creates an action the way the editor does: Reset gives the defaults, then setup changes what it wants.
        public T AddAction<T>(Action<T> setup = null) where T : FsmStateAction, new()
        {
            var action = new T();
            action.Reset();
            setup?.Invoke(action);
            actions.Add(action);
            return action;
        }

        // On eventName, go to the state named toState.
        public FsmState AddTransition(string eventName, string toState)
        {
            transitions.Add(new FsmTransition(FsmEvent.GetFsmEvent(eventName), toState));
            return this;
        }

        internal FsmState CopyInto(Fsm fsm, Func<NamedVariable, NamedVariable> copyVariable)
        {
            var copy = new FsmState(fsm, Name);
            copy.transitions.AddRange(transitions);
            foreach (FsmStateAction action in actions)
                copy.actions.Add(Fsm.CopyAction(action, copyVariable));
            return copy;
        }

        internal FsmTransition FindTransition(FsmEvent fsmEvent)
        {
            foreach (FsmTransition t in transitions)
                if (t.FsmEvent == fsmEvent)
                    return t;
            return null;
        }

        public override string ToString() => Name;
    }

    public class FsmTransition
    {
        public FsmTransition(FsmEvent fsmEvent, string toState)
        {
            FsmEvent = fsmEvent;
            ToState = toState;
        }

        public FsmEvent FsmEvent { get; }

        public string EventName => FsmEvent?.Name ?? "";

        public string ToState { get; }
    }
}
