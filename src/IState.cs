/// <summary>
/// One state of a StateManager, keyed by T.
/// </summary>
public abstract class IState<T>
{
    public IState(StateManager<T> owner)
    {
        Manager = owner;
    }

    public StateManager<T> Manager { get; private set; }

    public abstract void OnEnter(T prevState);

    public abstract void OnExit(T nextState);

    public abstract void Initialize();

    public abstract void Shutdown();

    public abstract void Update(float delta);

    public virtual void OnSelect()
    {
    }
}
