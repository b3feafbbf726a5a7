using System.Collections.Generic;

/// <summary>
/// Holds states by key and updates the current one. The first state added is current, without an
/// OnEnter call.
/// </summary>
public class StateManager<T>
{
    private Dictionary<T, IState<T>> m_states = new Dictionary<T, IState<T>>();

    public T CurrentState { get; private set; }

    public IState<T> CurrentGameState { get; private set; }

    public void AddState(T key, IState<T> state)
    {
        m_states.Add(key, state);
        if (CurrentGameState == null)
        {
            CurrentState = key;
            CurrentGameState = state;
        }
    }

    public IState<T> GetState(T key)
    {
        return m_states[key];
    }

    /// <summary>
    /// Calls the old state's OnExit(next), then the new state's OnEnter(prev), at once. Changing to
    /// the current state is allowed.
    /// </summary>
    public void ChangeState(T nextState)
    {
        T prevState = CurrentState;
        IState<T> next = m_states[nextState];

        CurrentGameState.OnExit(nextState);
        CurrentState = nextState;
        CurrentGameState = next;
        next.OnEnter(prevState);
    }

    public void Update(float delta)
    {
        CurrentGameState.Update(delta);
    }
}
