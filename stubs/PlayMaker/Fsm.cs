// Stand-in for PlayMaker (HutongGames.PlayMaker): the state machine, built in code, that moves between states on events.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        // More transitions than this between two updates means the states send events to each other forever.
        private const int MaxTransitionsPerUpdate = 1000;

        private readonly List<FsmState> states = new List<FsmState>();
        private readonly List<FsmTransition> globalTransitions = new List<FsmTransition>();
        private readonly HashSet<FsmStateAction> preparedActions = new HashSet<FsmStateAction>();
        private bool everStarted;
        private bool exiting;
        private bool finishedSent;
        private int transitionsSinceUpdate;

        // Counts state entries, so that a loop over the actions of a state stops when the state is left or entered
        // again (a transition to itself) by one of its actions.
        private int entries;

        public string Name { get; set; } = "FSM";

        // The component that runs this FSM (a PlayMakerFSM).
        public MonoBehaviour Owner { get; internal set; }

        public GameObject GameObject => Owner != null ? Owner.gameObject : null;

        public FsmState[] States => states.ToArray();

        public FsmTransition[] GlobalTransitions => globalTransitions.ToArray();

        // The name of the state entered on start; the first state added when not set.
        public string StartState { get; set; }

        public FsmState ActiveState { get; private set; }

        public string ActiveStateName => ActiveState != null ? ActiveState.Name : "";

        public FsmVariables Variables { get; } = new FsmVariables();

        // Whether OnLateUpdate of the actions runs; set on start when an action of the FSM has an OnLateUpdate.
        public bool HandleLateUpdate { get; set; }

        public bool Started { get; private set; }

        // ---- building ----

        public FsmState AddState(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A state needs a name.", nameof(name));
            if (GetState(name) != null)
                throw new ArgumentException("The FSM " + Name + " has a state " + name + " already.", nameof(name));
            var state = new FsmState(this, name);
            states.Add(state);
            return state;
        }

        // On eventName, from whatever state, go to the state named toState.
        public Fsm AddGlobalTransition(string eventName, string toState)
        {
            globalTransitions.Add(new FsmTransition(FsmEvent.GetFsmEvent(eventName), toState));
            return this;
        }

        public FsmState GetState(string name)
        {
            foreach (FsmState s in states)
                if (s.Name == name)
                    return s;
            return null;
        }

        // ---- running ----

        // Prepares the actions and enters the start state.
        public void Start()
        {
            if (Started)
                return;
            Started = true;
            everStarted = true;
            Prepare();
            FsmState first = string.IsNullOrEmpty(StartState) ? (states.Count > 0 ? states[0] : null) : GetState(StartState);
            if (StartState != null && first == null)
                throw new InvalidOperationException("The FSM " + Name + " has no start state " + StartState + ".");
            if (first == null)
                return;
            ActiveState = first;
            EnterActiveState();
        }

        // Leaves the active state (its actions' OnExit) and stops.
        public void Stop()
        {
            if (!Started)
                return;
            ExitActiveState();
            ActiveState = null;
            entries++;
            Started = false;
        }

        public void Update()
        {
            transitionsSinceUpdate = 0;
            RunActions(ActiveState, action => action.OnUpdate());
        }

        public void FixedUpdate() => RunActions(ActiveState, action => action.OnFixedUpdate());

        public void LateUpdate()
        {
            if (HandleLateUpdate)
                RunActions(ActiveState, action => action.OnLateUpdate());
        }

        // Calls each enabled, unfinished action of the state, until one of them leaves the state.
        private void RunActions(FsmState state, Action<FsmStateAction> call)
        {
            if (state == null)
                return;
            int entry = entries;
            foreach (FsmStateAction action in state.Actions)
            {
                if (!action.Enabled || action.Finished)
                    continue;
                call(action);
                if (entries != entry)
                    return;
            }
            SendFinishedIfDone(state, entry);
        }

        // ---- events ----

        public void Event(string eventName) => Event(FsmEvent.GetFsmEvent(eventName));

        // Follows the transition of the active state for this event, or else a global one; other events are ignored.
        // An FSM that was never started starts first.
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || exiting)
                return;
            if (!everStarted)
                Start();
            FsmState from = ActiveState;
            if (from == null)
                return;
            FsmTransition transition = from.FindTransition(fsmEvent) ?? FindGlobalTransition(fsmEvent);
            if (transition == null)
                return;
            FsmState to = GetState(transition.ToState);
            if (to == null)
                throw new InvalidOperationException("The FSM " + Name + " has no state " + transition.ToState +
                                                    " (transition " + fsmEvent.Name + " from " + from.Name + ").");
            if (++transitionsSinceUpdate > MaxTransitionsPerUpdate)
                throw new InvalidOperationException("The FSM " + Name + " made more than " + MaxTransitionsPerUpdate +
                                                    " transitions in one update (loop through " + to.Name + ").");
            ExitActiveState();
            ActiveState = to;
            EnterActiveState();
        }

        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (fsmEvent == null)
                return;
            FsmEventTarget.EventTarget kind = eventTarget == null ? FsmEventTarget.EventTarget.Self : eventTarget.target;
            switch (kind)
            {
                case FsmEventTarget.EventTarget.Self:
                    Event(fsmEvent);
                    break;
                case FsmEventTarget.EventTarget.GameObject:
                case FsmEventTarget.EventTarget.GameObjectFSM:
                    GameObject go = GetOwnerDefaultTarget(eventTarget.gameObject);
                    if (go == null)
                        return;
                    string fsmName = eventTarget.fsmName != null ? eventTarget.fsmName.Value : "";
                    foreach (PlayMakerFSM receiver in go.GetComponents<PlayMakerFSM>())
                        if (kind == FsmEventTarget.EventTarget.GameObject || receiver.Fsm.Name == fsmName)
                            receiver.Fsm.Event(fsmEvent);
                    break;
                case FsmEventTarget.EventTarget.BroadcastAll:
                    foreach (PlayMakerFSM receiver in PlayMakerFSM.Live)
                        if (!(eventTarget.excludeSelf && receiver.Fsm == this))
                            receiver.Fsm.Event(fsmEvent);
                    break;
            }
        }

        // The GameObject an action works on: the FSM's own, or the one given.
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
                return GameObject;
            return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
        }

        // ---- copying ----

        // The definition of this FSM (variables, states, their actions and transitions) for another component,
        // as Instantiate gives a copied PlayMakerFSM; the copy is not started.
        internal Fsm Copy()
        {
            var copy = new Fsm
            {
                Name = Name,
                StartState = StartState,
                HandleLateUpdate = HandleLateUpdate
            };
            var map = new Dictionary<NamedVariable, NamedVariable>(ReferenceEqualityComparer.Instance);
            Variables.CopyInto(copy.Variables, map);
            NamedVariable CopyVariable(NamedVariable v)
            {
                if (v == null)
                    return null;
                if (!map.TryGetValue(v, out NamedVariable c))
                {
                    c = v.Copy();
                    map[v] = c;
                }
                return c;
            }
            foreach (FsmState state in states)
                copy.states.Add(state.CopyInto(copy, CopyVariable));
            copy.globalTransitions.AddRange(globalTransitions);
            return copy;
        }

        // The action's variable fields get their own copies (one per original, so shared variables stay shared).
        internal static FsmStateAction CopyAction(FsmStateAction action, Func<NamedVariable, NamedVariable> copyVariable)
        {
            FsmStateAction copy = action.CopyUnbound();
            foreach (FieldInfo field in copy.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(copy);
                switch (value)
                {
                    case NamedVariable v:
                        field.SetValue(copy, copyVariable(v));
                        break;
                    case FsmOwnerDefault o:
                        field.SetValue(copy, o.Copy(copyVariable));
                        break;
                    case FsmEventTarget t:
                        field.SetValue(copy, t.Copy(copyVariable));
                        break;
                    case FsmVar fv:
                        field.SetValue(copy, fv.Copy());
                        break;
                }
            }
            return copy;
        }

        // ---- internals ----

        private FsmTransition FindGlobalTransition(FsmEvent fsmEvent)
        {
            foreach (FsmTransition t in globalTransitions)
                if (t.FsmEvent == fsmEvent)
                    return t;
            return null;
        }

        private void EnterActiveState()
        {
            FsmState state = ActiveState;
            int entry = ++entries;
            Prepare();
            finishedSent = false;
            FsmStateAction[] actions = state.Actions;
            foreach (FsmStateAction action in actions)
                action.Entering();
            foreach (FsmStateAction action in actions)
            {
                if (!action.Enabled)
                    continue;
                action.OnEnter();
                if (entries != entry)
                    return;
            }
            SendFinishedIfDone(state, entry);
        }

        // Events sent while the old state's actions exit are ignored.
        private void ExitActiveState()
        {
            if (ActiveState == null)
                return;
            exiting = true;
            try
            {
                foreach (FsmStateAction action in ActiveState.Actions)
                    if (action.Enabled)
                        action.OnExit();
            }
            finally
            {
                exiting = false;
            }
        }

        // When every enabled action of the active state has finished, the FSM sends itself FINISHED (once per entry).
        private void SendFinishedIfDone(FsmState state, int entry)
        {
            if (finishedSent || entries != entry)
                return;
            foreach (FsmStateAction action in state.Actions)
                if (action.Enabled && !action.Finished)
                    return;
            finishedSent = true;
            Event(FsmEvent.Finished);
        }

        // Each action once: its variable fields bound to this FSM's variables, then Init, ErrorCheck and Awake.
        private void Prepare()
        {
            if (HandleLateUpdate == false)
                HandleLateUpdate = AnyActionOverrides(nameof(FsmStateAction.OnLateUpdate));
            foreach (FsmState state in states)
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    if (!preparedActions.Add(action))
                        continue;
                    BindFields(action);
                    action.Init(state);
                    string problem = action.ErrorCheck();
                    if (!string.IsNullOrEmpty(problem))
                        Debug.LogError("PlayMaker " + Name + "/" + state.Name + "/" + action.GetType().Name + ": " + problem);
                    action.Awake();
                }
            }
        }

        private bool AnyActionOverrides(string method)
        {
            foreach (FsmState state in states)
                foreach (FsmStateAction action in state.Actions)
                    if (action.GetType().GetMethod(method, Type.EmptyTypes).DeclaringType != typeof(FsmStateAction))
                        return true;
            return false;
        }

        // A field referring to a variable by name gets this FSM's variable of that name (declared from the field
        // when the FSM has none); an empty variable field gets a fresh value, as the editor gives it.
        private void BindFields(FsmStateAction action)
        {
            foreach (FieldInfo field in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                object value = field.GetValue(action);
                if (typeof(NamedVariable).IsAssignableFrom(type))
                {
                    field.SetValue(action, Bind((NamedVariable)value, type));
                }
                else if (type == typeof(FsmOwnerDefault))
                {
                    var owner = (FsmOwnerDefault)value ?? new FsmOwnerDefault();
                    owner.GameObject = (FsmGameObject)Bind(owner.GameObject, typeof(FsmGameObject));
                    field.SetValue(action, owner);
                }
                else if (type == typeof(FsmVar) && value == null)
                {
                    field.SetValue(action, new FsmVar());
                }
                else if (type == typeof(FsmEventTarget) && value != null)
                {
                    var target = (FsmEventTarget)value;
                    target.gameObject ??= new FsmOwnerDefault();
                    target.gameObject.GameObject = (FsmGameObject)Bind(target.gameObject.GameObject, typeof(FsmGameObject));
                    target.fsmName = (FsmString)Bind(target.fsmName, typeof(FsmString));
                }
            }
        }

        private NamedVariable Bind(NamedVariable value, Type type)
        {
            if (value == null)
                return type.IsAbstract ? null : (NamedVariable)Activator.CreateInstance(type);
            if (!value.UseVariable || string.IsNullOrEmpty(value.Name))
                return value;
            NamedVariable declared = Variables.Find(value.Name);
            if (declared == null)
                return Variables.Add(value);
            return type.IsInstanceOfType(declared) ? declared : value;
        }
    }
}
