// Stand-in for PlayMaker (HutongGames.PlayMaker): the base of every action a state runs.
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; private set; }

        public FsmState State { get; private set; }

        // The GameObject of the FSM that runs this action.
        public GameObject Owner => Fsm?.GameObject;

        // A disabled action is skipped by its state.
        public bool Enabled { get; set; } = true;

        // Set by Finish(); a finished action gets no more updates until its state is entered again.
        public bool Finished { get; private set; }

        // Called once when the FSM starts, before Awake.
        public virtual void Init(FsmState state)
        {
            State = state;
            Fsm = state.Fsm;
        }

        // Gives the fields their default values; called when the action is added to a state.
        public virtual void Reset()
        {
        }

        // Called once when the FSM starts, after Init.
        public virtual void Awake()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnFixedUpdate()
        {
        }

        // Runs only on FSMs with Fsm.HandleLateUpdate set.
        public virtual void OnLateUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        // A description of what is wrong with the action's set-up, or an empty string.
        public virtual string ErrorCheck() => string.Empty;

        public void Finish()
        {
            Finished = true;
        }

        internal void Entering()
        {
            Finished = false;
        }

        // A copy not yet part of any FSM (fields copied as they are; the copying FSM replaces the variable fields).
        internal FsmStateAction CopyUnbound()
        {
            var copy = (FsmStateAction)MemberwiseClone();
            copy.Fsm = null;
            copy.State = null;
            copy.Finished = false;
            return copy;
        }

        // Coroutines of an action run on the FSM's component.
        public Coroutine StartCoroutine(IEnumerator routine) => Fsm.Owner.StartCoroutine(routine);

        public void StopCoroutine(Coroutine routine) => Fsm.Owner.StopCoroutine(routine);
    }
}
