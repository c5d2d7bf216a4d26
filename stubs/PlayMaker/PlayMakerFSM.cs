// Stand-in for PlayMaker: the component that holds an FSM and runs it from Unity's player loop.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private static readonly List<PlayMakerFSM> live = new List<PlayMakerFSM>();

    private Fsm fsm;
    private bool startedOnce;

    public PlayMakerFSM()
    {
        fsm = new Fsm { Owner = this };
    }

    // The FSM components alive now (receivers of broadcast events).
    internal static PlayMakerFSM[] Live
    {
        get
        {
            lock (live)
                return live.ToArray();
        }
    }

    // A copied component (Instantiate) comes with the original's FSM: it takes its own copy of it.
    public Fsm Fsm
    {
        get
        {
            if (fsm == null)
                fsm = new Fsm { Owner = this };
            else if (!ReferenceEquals(fsm.Owner, this))
                fsm = fsm.Copy();
            fsm.Owner = this;
            return fsm;
        }
    }

    public FsmVariables FsmVariables => Fsm.Variables;

    public void SendEvent(string eventName) => Fsm.Event(eventName);

    // The FSM is built by whoever adds the component (after Awake), so it starts in Start.
    private void Awake()
    {
        lock (live)
            live.Add(this);
    }

    private void Start()
    {
        startedOnce = true;
        Fsm.Start();
    }

    // Disabling leaves the active state; enabling again starts over from the start state.
    private void OnEnable()
    {
        if (startedOnce && !Fsm.Started)
            Fsm.Start();
    }

    private void OnDisable()
    {
        Fsm.Stop();
    }

    private void OnDestroy()
    {
        Fsm.Stop();
        lock (live)
            live.Remove(this);
    }

    private void Update()
    {
        Fsm.Update();
    }

    private void FixedUpdate()
    {
        Fsm.FixedUpdate();
    }

    private void LateUpdate()
    {
        Fsm.LateUpdate();
    }
}
