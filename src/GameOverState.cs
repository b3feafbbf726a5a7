/*
 * Shows the game-over UI and, through the WaitAnswer state, moves the camera and clears its text.
 * Update then returns to the main menu once the UI reports that it has ended.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverState : IState<GameStateManager.States>
{
    #region Public Constructors

    public GameOverState(StateManager<GameStateManager.States> owner, GameoverUI uiPrefab)
        : base(owner)
    {
        m_uiPrefab = uiPrefab;
    }

    #endregion Public Constructors

    #region Public Methods

    public override void OnEnter(GameStateManager.States prevState)
    {
        m_gameoverUI = GameObject.Instantiate(m_uiPrefab);

        // This relies on the state registered for WaitAnswer being a WaitAnswerState. Otherwise
        // the `as` cast gives null and the next line fails.
        var waitAnswer = Manager.GetState(GameStateManager.States.WaitAnswer) as WaitAnswerState;

        waitAnswer.SetCameraToWaitLocation();
        waitAnswer.ClearText();
    }

    public override void OnExit(GameStateManager.States nextState)
    {
    }

    public override void Initialize()
    {
    }

    public override void Shutdown()
    {
    }

    public override void Update(float delta)
    {
        if (!m_gameoverUI.IsEnd)
        {
            return;
        }
        // This runs only after m_gameoverUI, created in OnEnter, reports IsEnd.
        Utility.ChangeScene(SceneTypes.MainMenu);
        GC.Collect();
    }

    #endregion Public Methods

    #region Private Fields

    private GameoverUI m_uiPrefab = null;

    private GameoverUI m_gameoverUI;

    #endregion Private Fields
}
