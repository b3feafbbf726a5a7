/*
 * Runs the fade between game stages: it picks the next stage from the stage it came from, and
 * Update waits for the fader to stop before switching. OnEnter shows the fader and its UI root,
 * turns off the collider under the exit object if that object is active, then sets the target
 * stage and fade colours. OnExit turns that collider back on and hides the fader. A sound effect
 * chosen on entry from Viewing plays once, when the fade ends and just before the change.
 */
using UnityEngine;

public class FadingState : IState<GameStateManager.States>
{
    /// <summary>
    /// While this is false, IsEndGame depends only on whether the camera rig reports every location
    /// as used.
    /// </summary>
    private const bool _IS_CHECK_ANSWER_ON_GAMEOVER = false;

    public FadingState(StateManager<GameStateManager.States> owner, IFader fader, GameObject exitObject)
        : base(owner)
    {
        m_exitObject = exitObject;
        m_fader = fader;
        // The fader given here must already have a parent, because that parent is the UI root that
        // OnEnter shows.
        m_uiRoot = m_fader.transform.parent.gameObject;
    }

    public override void OnEnter(GameStateManager.States prevState)
    {
        Debug.Log("Fading State");
        // Max means "no sound". Only the path from Viewing replaces it, so other entries change
        // state silently.
        m_playbackSE = SoundManager.SEType.Max;
        CheckFader();

        m_fader.gameObject.SetActive(true);
        if (m_exitObject.activeInHierarchy)
        {
            // The collider is off during the fade. OnExit turns it back on, under the same
            // activeInHierarchy check.
            m_exitObject.transform.GetComponentInChildren<Collider>().enabled = false;
        }
        m_uiRoot.SetActive(true);
        SetupFromPreviousState(prevState);
    }

    private void SetupFromPreviousState(GameStateManager.States prevState)
    {
        if (prevState == GameStateManager.States.Boot)
        {
            m_nextState = GameStateManager.States.Viewing;
            m_fader.StartFade(ColorDefine.BLACK, ColorDefine.TRANSPARENT_BLACK);
        }
        else if (prevState == GameStateManager.States.WaitingForInput)
        {
            m_nextState = GameStateManager.States.Viewing;
            // This keeps the fader's current hue but forces it opaque, then fades it to alpha
            // zero. For example, (1,0,0,0.4) becomes (1,0,0,1) → (1,0,0,0) over FADE_DURATION.
            Color startColour = m_fader.CurrentColour;
            startColour.a = 1;
            m_fader.StartFade(startColour, new Color(startColour.r, startColour.g, startColour.b, 0), GameDefine.FADE_DURATION);
        }
        else if (prevState == GameStateManager.States.Viewing)
        {
            SetupFromViewState(prevState);
        }
        else if (prevState == GameStateManager.States.WaitAnswer)
        {
            m_nextState = GameStateManager.States.Answer;
            m_fader.StartFade(ColorDefine.BLACK, ColorDefine.TRANSPARENT_BLACK);
        }
    }

    private void SetupFromViewState(GameStateManager.States prevState)
    {
        m_playbackSE = SoundManager.SEType.SE_End_View;
        m_nextState = GameStateManager.States.WaitingForInput;
        // The end-of-game check comes first, so game over is chosen only when locations remain
        // unused.
        if (IsEndGame)
        {
            m_nextState = GameStateManager.States.WaitAnswer;
            m_playbackSE = SoundManager.SEType.SE_End_All_View;
        }
        else if (GameData.Instance.LocalData.IsGameOver)
        {
            m_nextState = GameStateManager.States.Gameover;
        }

        // This assumes the state registered for Viewing is a ViewingState. A skipped view jumps
        // the fade to its end and sets solid black, the same colour a normal fade ends on.
        if (((ViewingState)Manager.GetState(prevState)).WasSkipped)
        {
            SkipFade();
            m_fader.SetColour(Color.black);
        }
        else
        {
            m_fader.StartFade(ColorDefine.TRANSPARENT_BLACK, ColorDefine.BLACK);
        }
    }

    public bool IsEndGame
    {
        // Each read looks up the object tagged VRCameraRig.
        get { return _IS_CHECK_ANSWER_ON_GAMEOVER || GameObject.FindGameObjectWithTag("VRCameraRig").GetComponent<CameraLocationSetter>().IsAllLocationUsed; }
    }

    public override void OnExit(GameStateManager.States nextState)
    {
        if (m_exitObject.activeInHierarchy)
        {
            m_exitObject.transform.GetComponentInChildren<Collider>().enabled = true;
        }
        m_fader.gameObject.SetActive(false);
    }

    public override void Initialize()
    {
    }

    public override void Shutdown()
    {
    }

    private void CheckFader()
    {
        if (m_fader == null)
        {
            // As a fallback, the fader is found by its "Fader" tag, and the UI root is taken again
            // from its parent.
            m_fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<Fader>();
            m_uiRoot = m_fader.transform.parent.gameObject;
        }
    }

    public override void Update(float delta)
    {
        // Nothing else happens until the fade finishes.
        if (m_fader.IsFading)
        {
            return;
        }

        if (m_playbackSE != SoundManager.SEType.Max)
        {
            SoundManager.Instance.PlaySE(m_playbackSE);
            if (m_playbackSE == SoundManager.SEType.SE_End_All_View)
            {
                // After all views end, the EndAll voice also plays alongside the sound effect.
                SoundManager.Instance.PlayVoice(SoundManager.VoiceType.EndAll);
            }
        }
        Manager.ChangeState(m_nextState);
    }

    public void SkipFade()
    {
        m_fader.SkipToEnd();
    }

    #region Private Fields

    private GameStateManager.States m_nextState = default(GameStateManager.States);

    private SoundManager.SEType m_playbackSE = SoundManager.SEType.Max;


    private IFader m_fader = null;

    private GameObject m_uiRoot;

    private GameObject m_exitObject = null;

    #endregion Private Fields
}
