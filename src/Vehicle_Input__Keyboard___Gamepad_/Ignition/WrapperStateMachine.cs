using System.Collections.Generic;

// The project's small state machine whose states each wrap a value: a subclass builds the states and their
// transitions and picks the first one; NextState follows the transition named by the input, if the current state has it.
public class WrapperState<TValue, TTransition>
{
    private readonly Dictionary<TTransition, WrapperState<TValue, TTransition>> transitions =
        new Dictionary<TTransition, WrapperState<TValue, TTransition>>();

    public TValue Value { get; private set; }

    public WrapperState(TValue value)
    {
        Value = value;
    }

    public void AddTransition(TTransition input, WrapperState<TValue, TTransition> target)
    {
        transitions[input] = target;
    }

    public WrapperState<TValue, TTransition> Next(TTransition input)
    {
        WrapperState<TValue, TTransition> target;
        return transitions.TryGetValue(input, out target) ? target : this;
    }
}

public abstract class WrapperStateMachine<TValue, TTransition>
{
    protected readonly List<WrapperState<TValue, TTransition>> states = new List<WrapperState<TValue, TTransition>>();
    private WrapperState<TValue, TTransition> currentState;

    protected WrapperStateMachine()
    {
        CreateStatesAndTransitions();
        SetInitialCurrentState();
    }

    protected abstract void CreateStatesAndTransitions();
    protected abstract void SetInitialCurrentState();

    protected void AddState(WrapperState<TValue, TTransition> state)
    {
        states.Add(state);
    }

    protected void SetCurrentState(WrapperState<TValue, TTransition> state)
    {
        currentState = state;
    }

    public TValue CurrentValue
    {
        get { return currentState.Value; }
    }

    public void NextState(TTransition input)
    {
        currentState = currentState.Next(input);
    }
}
