/*
 * Game state for the viewing part of a turn. It counts a Timer down, shows the remaining time in a
 * TextMesh, plays countdown voices and steps the background music as time runs low. The wait-input
 * state calls Initialize and then switches to Fading; Initialize either moves the camera to the
 * next location or marks the view finished. OnEnter resets the per-turn data. On each Update the
 * state moves to Answer once the view is finished, does nothing on a level with negative duration,
 * or advances the timer. Time running out, or EndView, leads to Fading, or waits for a click to
 * start the next round if the view was already finished.
 */
using UnityEngine;

/// <summary>
/// Viewing State
/// </summary>
public class ViewingState : IState<GameStateManager.States>
{
    ///--- Member Variables ---///
    //Object references
    TextMesh m_timerText;              //Used to show the remaining time
    /// <summary>
    /// A negative Duration marks a level with no time limit.
    /// </summary>
    Timer m_timer;
    /// <summary>
    /// Found lazily by FindCamera; the constructor leaves it null.
    /// </summary>
    CameraLocationSetter m_cameraController; //Camera Controller

    GameObject m_distantCursor; //Cursor to show in distant rooms
    /// <summary>
    /// Index into _COUNT_DOWN_TIMES of the next voice to play; it counts down, and any value
    /// outside the array silences the voices.
    /// </summary>
    private int m_countDown;

    private ExitObject m_exitObject;

    //Countdown data, remaining seconds at which a countdown voice is played
    private readonly int[] _COUNT_DOWN_TIMES = { 1, 2, 3, 4, 5, 10, 30};
    /// <summary>
    /// Default 6 points at the 30-second entry. Reverse mode lowers it to 5 (the 10-second entry),
    /// and time trial recomputes it on every entry.
    /// </summary>
    private int m_countDownStart = 6;
    /// <summary>
    /// Length of the added-time animation, counted in Update calls rather than seconds.
    /// </summary>
    private const int _TIMER_INCREMENT_DURATION = 25;

    /// <summary>
    /// Set by SetupAnswer; once true, every Update switches to the Answer state.
    /// </summary>
    bool m_isStopUpdate;

    /// <summary>
    /// Remaining time when AddTime was called; this is where the animation starts.
    /// </summary>
    float m_timeAtIncrease;
    /// <summary>
    /// Number of updates the added-time animation has run so far.
    /// </summary>
    float m_incrementFrameCount;

    //BGM transition data
    const float _BGM_FADE_DURATION = 0.0f;
    /// <summary>
    /// Remaining seconds at which the music advances one step; they must be descending because
    /// m_bgmStep walks through them in order.
    /// </summary>
    readonly int[] _BGM_CHANGE_TIMES = { 30, 10 };
    /// <summary>
    /// 0 means Play0 is playing; each step plays the next BGM enum value.
    /// </summary>
    private int m_bgmStep;

    /// <summary>
    /// While true, the timer text shows the animated value instead of the real remaining time.
    /// </summary>
    bool m_isIncreasingTime;

    /// <summary>
    /// Cached color state, so the material color is only set when it actually changes.
    /// </summary>
    bool m_redText;

    /// <summary>
    /// was skpped
    /// </summary>
    public bool WasSkipped { get; set; }



    /// <summary>
    /// remaining duration
    /// </summary>
    public float RemainingTime { get { return m_timer.RemainingTime; } }


    /// <summary>
    /// quitObject must have an ExitObject among its children.
    /// </summary>
    public ViewingState( StateManager<GameStateManager.States> owner
                       , TextMesh timerText
                       , float duration
                       , Transform answerCameraLocation
                       , GameObject distantCursor
                       , GameObject quitObject )
        : base(owner)
    {
        WasSkipped = false;
        m_isStopUpdate = false;
        m_isIncreasingTime = false;
        m_timerText = timerText;
        m_timer = new Timer(duration);
        m_cameraController = null;
        m_distantCursor = distantCursor;
        m_exitObject = quitObject.GetComponentInChildren<ExitObject>();

        // Fixes the countdown start from the game mode before the first OnEnter.
        SetupCountdownStartIndex();
        m_countDown = m_countDownStart;
    }

    /// <summary>
    /// Normal mode and any mode other than reverse keep the default start of 6; reverse starts at
    /// 5, so its first voice plays at 10 seconds.
    /// </summary>
    void SetupCountdownStartIndex()
    {
        //Normal: Use Standard
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsNormalMode)
        {
            return;
        }

        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsReverseMode)
        {
            m_countDownStart--;
            return;
        }
    }

    /// <summary>
    /// start state
    /// </summary>
    public override void OnEnter(GameStateManager.States prevState)
    {
        Debug.Log("Viewing State");

        // Time trial carries the remaining time across turns; other modes restart from the full
        // duration.
        if (!SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial)
        {
            m_timer.Reset();
        }

        if(SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTutorial)
        {
            Utility.FindInGameUI().StartSubtitle();
        }

        if(SingletonMonoBehaviour<GameData>.Instance.LocalData.IsSkipTurnEnabled)
        {
            m_exitObject.Reset();
        }

        WasSkipped = false;
        m_timerText.gameObject.SetActive(true);
        UpdateTimerText();

        // Only time trial changes the start here: 7.5 seconds left picks index 4, so the first
        // voice plays at 5 seconds.
        CalculateCountDownStart();
        m_countDown = m_countDownStart;

        // Music restarts from Play0 on every entry, so the BGM steps replay on each turn.
        m_bgmStep = 0;
        SoundManager.Instance.PlayBGM(SoundManager.BGMType.Play0, 1.0f, true);
    }

    void FindCamera()
    {
        if (m_cameraController == null)
        {
            m_cameraController = Utility.FindCameraController();
        }
    }

    void UpdateTimerText()
    {
        // While the added-time animation runs, UpdateTime writes the text itself.
        if (m_isIncreasingTime)
        {
            return;
        }

        if (IsPermanentLevel)           //No time!
        {
            m_timerText.text = string.Empty;
        }
        else
        {
            SetTimerText(m_timer.RemainingTime);
        }
    }

    void SetTimerText(float duration)
    {
        // Below 10 seconds the text turns red, and at 10 or above it turns back to white.
        if (duration < 10.0f)
        {
            if (!m_redText)
            {
                m_timerText.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.red);
                m_redText = true;
            }
        }
        else
        {
            if (m_redText)
            {
                m_timerText.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.white);
                m_redText = false;
            }
        }

        // Two decimals: 9.5 displays as "9.50".
        m_timerText.text = string.Format("{0:F2}", duration);
    }


    void CalculateCountDownStart()
    {
        if (!SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial)
        {
            return;
        }

        //Time Trial remaining time
        for (int index = _COUNT_DOWN_TIMES.Length - 1; index >= 0; index--)
        {
            if (m_timer.RemainingTime >= _COUNT_DOWN_TIMES[index])
            {
                m_countDownStart = index;
                break;
            }
        }
    }

    public override void OnExit(GameStateManager.States nextState)
    {
        m_distantCursor.SetActive(false);
    }

    /// <summary>
    /// With no time limit, the text is blank and Update never advances the timer.
    /// </summary>
    public bool IsPermanentLevel { get { return (m_timer.Duration < 0); } }

    /// <summary>
    /// Initialize
    /// </summary>
    public override void Initialize()
    {
        if (!SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial)
        {
            m_timer.Reset();
        }

        FindCamera();   //Search in case it's null

        // With every camera location used, the view is finished and the next Update goes to
        // Answer; otherwise the distant cursor shows and the camera moves to the next location.
        if (m_cameraController.IsAllLocationUsed)
        {
            SetupAnswer();
        }
        else
        {
            m_distantCursor.SetActive(true);
            m_cameraController.SetupLocation();
        }
    }


    /// <summary>
    /// Sets up rooms
    /// </summary>
    public void SetupRooms()
    {
        FindCamera();   //Search in case it's null

        // Once every location has been used, rooms are left as they are.
        if (m_cameraController.IsAllLocationUsed)
        {
            return;
        }

        var currentLocation = m_cameraController.CurrentLocation;

        m_distantCursor.SetActive(false);

        // Disables the rooms that are not used from the current camera location.
        Utility.FindMapGenerator().Grid.DisableUnusedRooms(currentLocation);
    }

    /// <summary>
    /// Sets up the answer
    /// </summary>
    public void SetupAnswer()
    {
        //Time is up falg
        m_isStopUpdate = true;
    }

    /// <summary>
    /// Shutdown
    /// </summary>
    public override void Shutdown()
    {

    }
    /// <summary>
    /// Update function
    /// </summary>
    /// <param name="delta">delta time</param>
    public override void Update(float delta)
    {
        if (m_isStopUpdate)
        {
            // The state changes first, then the timer text is hidden.
            Manager.ChangeState(GameStateManager.States.Answer);
            m_timerText.gameObject.SetActive(false);
            return;
        }

        if (IsPermanentLevel)
        {
            return;
        }

        UpdateTime(delta);
    }

    void UpdateTime(float delta)
    {
        m_timer.Update(delta);

        if (m_isIncreasingTime)
        {
            // The shown value rises from the start time to the start time plus 10 over 25 updates
            // while the real timer keeps running. Starting at 12 seconds, update 5 shows 12 + 10 *
            // 5 / 25 = 14.
            float shownTime = Mathf.Lerp(m_timeAtIncrease, m_timeAtIncrease + 10.0f, m_incrementFrameCount / _TIMER_INCREMENT_DURATION);
            m_incrementFrameCount++;

            // Ends after 25 updates, or as soon as the shown value catches up with the real time,
            // which is how adding less than 10 seconds stops early.
            if (m_incrementFrameCount >= _TIMER_INCREMENT_DURATION || shownTime >= m_timer.RemainingTime)
            {
                m_isIncreasingTime = false;
                shownTime = m_timer.RemainingTime; //Just to be sure terminate at correct time
                Debug.Log("End Increment");
            }

            Debug.Log("Time Increment");

            SetTimerText(shownTime);

            // During the animation, time-up, countdown voices and music steps are not checked.
            return;
        }

        UpdateTimerText();

        if (m_timer.IsTimeUp)
        {
            OnTimeUp();
            return;
        }

        UpdateCountDown();
        UpdateChangeBgm();
    }

    void OnTimeUp()
    {
        // Game over is set only in time trial when the timer really ran out, so a skip through
        // EndView with time left does not end the game.
        if (m_timer.IsTimeUp && SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial)
        {
            SingletonMonoBehaviour<GameData>.Instance.LocalData.IsGameOver = true;
        }

        SoundManager.Instance.StopBGM(1.0f);

        // If the view is already finished, a held click advances the round; otherwise the turn
        // fades out.
        if (m_isStopUpdate)
        {
            UpdateViewResult();
        }
        else
        {
            Manager.ChangeState(GameStateManager.States.Fading);
        }
    }

    void UpdateChangeBgm()
    {
        if (m_bgmStep >= _BGM_CHANGE_TIMES.Length)
        {
            return;
        }

        // With the thresholds 30 and 10, Play1 starts at 30 seconds and Play2 at 10 seconds,
        // switching with no fade.
        if (m_timer.RemainingTime <= _BGM_CHANGE_TIMES[m_bgmStep])
        {
            ++m_bgmStep;

            SoundManager.Instance.PlayBGM(SoundManager.BGMType.Play0 + m_bgmStep, _BGM_FADE_DURATION, true);
        }
    }

    void UpdateCountDown()
    {
        if (m_countDown >= _COUNT_DOWN_TIMES.Length || m_countDown < 0)
        {
            return;
        }

        // Remaining time is rounded, so a voice plays as soon as the time rounds to its threshold:
        // 4.6 counts as 5.
        int remainingTime = Mathf.RoundToInt(m_timer.RemainingTime);

        if (remainingTime == _COUNT_DOWN_TIMES[m_countDown])
        {
            // The voice enum is offset by the array index, so index 0 (1 second) plays Countdown_1
            // and index 4 plays the fifth voice.
            SoundManager.VoiceType type = SoundManager.VoiceType.Countdown_1 + m_countDown;
            SoundManager.Instance.PlayVoice(type);
            m_countDown--;
        }
    }

    void UpdateViewResult()
    {
        // Reads whether the button is held, so the check passes on any frame while it is pressed.
        if (Input.GetMouseButton(0))
        {
            //Go to next game
            GameData data = SingletonMonoBehaviour<GameData>.Instance;

            // The round is incremented before IsEndGame is read, so that check sees the new round.
            data.LocalData.CurrentRound++;

            if(data.IsEndGame)
            {
                Utility.ChangeScene(SceneTypes.Random, Utility.SceneLoadType.Normal);
            }
            else
            {
                Utility.ChangeScene(SceneTypes.Boot, Utility.SceneLoadType.Normal);
            }
        }
    }

    /// <summary>
    /// WasSkipped is set before OnTimeUp, so the state change made there sees the skip.
    /// </summary>
    public void EndView()
    {
        WasSkipped = true;
        OnTimeUp();
    }

    public void AddTime(float amountToAdd)
    {
        //Allow the timer to be increased modestly
        m_incrementFrameCount = 0;
        m_isIncreasingTime = true;
        m_timeAtIncrease = m_timer.RemainingTime;

        m_timer.AddRemainingTime(amountToAdd);

        // If the new time is above the largest threshold (30), the countdown start is restored so
        // the voices play again: 25 + 10 = 35 resets it.
        if (m_timer.RemainingTime > _COUNT_DOWN_TIMES[_COUNT_DOWN_TIMES.Length - 1])
        {
            m_countDown = m_countDownStart;
        }
    }

}
