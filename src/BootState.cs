/*
 * Waits a few frames after boot, checks the VR camera rig's locators and then changes to the
 * configured start state. When that state is Fading, it first calls the WaitingForInput state's
 * OnSelect and OnExit directly.
 */
using UnityEngine;

public class BootState : IState<GameStateManager.States>
{
    /// <summary>
    /// Update must run this many times, so with 3 the work happens on the third call.
    /// </summary>
    private const int _WAIT_FRAME_COUNT = 3;

    private int m_frameCount;
    private GameStateManager.States m_startState;

    public BootState(StateManager<GameStateManager.States> owner, GameStateManager.States startState) : base(owner)
    {
        m_frameCount = 0;
        m_startState = startState;
    }

    public override void Update(float delta)
    {
        m_frameCount++;

        if (m_frameCount >= _WAIT_FRAME_COUNT)
        {
            CameraLocationSetter cameraLocationSetter = GameObject.FindGameObjectWithTag("VRCameraRig").GetComponent<CameraLocationSetter>();
            cameraLocationSetter.CheckLocatorValidity();

            if (IsChangingToTitle)
            {
                // The WaitingForInput state must be a WaitInputState; its OnExit receives the
                // start state as the next state.
                WaitInputState waitInputState = (Manager.GetState(GameStateManager.States.WaitingForInput) as WaitInputState);
                waitInputState.OnSelect();
                waitInputState.OnExit(m_startState);
            }

            Manager.ChangeState(m_startState);
        }
    }

    public override void OnEnter(GameStateManager.States prevState)
    {
    }

    public override void OnExit(GameStateManager.States nextState)
    {
    }

	private bool IsChangingToTitle
	{
		get { return m_startState == GameStateManager.States.Fading; }
	}

    public override void Initialize()
    {
    }

    public override void Shutdown()
    {
    }
}
