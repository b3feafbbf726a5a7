/*
 * Unity component that drives the game's stage machine. Start loads tutorial data and the view
 * duration from local data, then registers seven state objects, passing each one its scene
 * references. Each frame, the long-press pause is checked first and then the current state is
 * advanced. Holding a touch fills a gauge and runs a timer. When the timer expires or Escape is
 * held, a pause menu is created and this component disables itself, which stops both pausing and
 * state updates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStateManager : MonoBehaviour
{
    public enum States
    {
        Boot,
        WaitingForInput,
        Viewing,
        Fading,
        NextPlayer,
        WaitAnswer,
        Answer,
        Gameover,
        Max
    }

    [SerializeField]
    private TextMesh m_messageText;

    [SerializeField]
    private TextMesh m_timerText;

    [SerializeField]
    private Transform m_answerCameraLocation;

    [SerializeField]
    private GameObject m_cursor;

    [SerializeField]
    private GameObject m_distantCursor;

    [SerializeField]
    private Transform m_teleportLocator;

    [SerializeField]
    private GameObject m_waitAnswerUI;

    [SerializeField]
    private AnswerMenu m_answerUIPrefab;

    [SerializeField]
    private Adventurere m_adventurerePrefab;

    [SerializeField]
    private IFader m_fader = null;
    [SerializeField]
    private float m_mapViewDuration = 5.0f;
    [SerializeField]
    private GameStateManager.States m_startState = GameStateManager.States.WaitingForInput;

    [SerializeField]
    private GameObject m_exitObject = null;

    [SerializeField]
    private Transform m_exitEffect = null;

    [SerializeField]
    private GameoverUI m_gameoverUIPrefab = null;
    [SerializeField]
    private Map2D m_map2DPrefab = null;

    [SerializeField]
    private RectTransform m_pauseMenuPrefab = null;
    [SerializeField]
    private float m_pauseStartTime = 3.0f;
    /// <summary>
    /// Pauseが実行できるかのタイマー
    /// </summary>
    private Timer m_pauseTimer;
    /// <summary>
    /// ポーズの起動を許可するまでの時間
    /// ポーズボタンを指定時間押しっぱなしにしていなければポーズメニューを起動できない
    /// </summary>
    public float PauseTime { get { return m_pauseStartTime; } }

    private void Start()
    {
        // The pause timer counts up to the serialized hold time.
        m_pauseTimer = new Timer(m_pauseStartTime);
        // Setup must run before the states are built, so that ViewingState gets the duration from
        // local data and not the serialized default.
        Setup();
        m_stateManager = new StateManager<States>();
        m_stateManager.AddState(States.Boot, new BootState(m_stateManager, m_startState));
        m_stateManager.AddState(States.WaitingForInput, new WaitInputState(m_stateManager, m_messageText, m_cursor, m_teleportLocator, m_timerText, m_fader, m_exitEffect));
        m_stateManager.AddState(States.Fading, new FadingState(m_stateManager, m_fader, m_exitObject));
        m_stateManager.AddState(States.Viewing, new ViewingState(m_stateManager, m_timerText, m_mapViewDuration, m_answerCameraLocation, m_distantCursor, m_exitObject));
        m_stateManager.AddState(States.WaitAnswer, new WaitAnswerState(m_stateManager, m_messageText, m_cursor, m_teleportLocator, m_timerText, m_waitAnswerUI, m_map2DPrefab));
        m_stateManager.AddState(States.Answer, new AnswerState(m_stateManager, m_messageText, m_answerUIPrefab, m_answerCameraLocation, m_fader, m_exitObject, m_adventurerePrefab));
        m_stateManager.AddState(States.Gameover, new GameOverState(m_stateManager, m_gameoverUIPrefab));
    }

    private void OnDestroy()
    {
        // This is called whether or not a tutorial was loaded.
        TableManager.Instance.ClearTutorial();
    }

    private void SetupViewDuration()
    {
        // ローカルデータを作ってから呼ばないと、その前の状態がセットされる
        LocalData localData = GameData.Instance.LocalData;
        if (localData.IsTutorial)
        {
            // The tutorial ignores the player's duration and uses the no-limit value.
            m_mapViewDuration = GameDefine.NO_LIMIT_VIEW_DURATION;
        }
        else
        {
            m_mapViewDuration = localData.ViewDuration;
        }
    }

    private void Setup()
    {
        SetupGame();
        SetupViewDuration();
    }

    /// <summary>
    /// チュートリアルのとき、テーブルマネージャーにテーブルをセットする
    /// </summary>
    private void SetupGame()
    {
        LocalData localData = GameData.Instance.LocalData;
        if (localData.IsTutorial)
        {
            TableManager.Instance.LoadTutorial();
        }
    }

    private void Update()
    {
        UpdatePause();
        m_stateManager.Update(Time.deltaTime);
    }

    /// <summary>
    /// ポーズの更新処理をする
    /// </summary>
    private void UpdatePause()
    {
        // No touch timing or pause menu is handled in stages that cannot be paused.
        if (!IsPausableState())
        {
            return;
        }
        UpdatePressTime();
        // Escape pauses at once. Otherwise the touch must be held until the timer expires, for
        // example 3 seconds with the default m_pauseStartTime.
        if (!Input.GetKey(KeyCode.Escape))
        {// 長押しポーズ長押ししている時間で入力を判定
            if (!m_pauseTimer.IsTimeUp)
            {
                return;
            }
        }

        RectTransform pauseUI = Instantiate(m_pauseMenuPrefab);
        // The menu is parented under the first child of the in-game UI and its local transform is
        // reset.
        Transform rootTr = Utility.FindInGameUI().transform.GetChild(0);
        pauseUI.SetParent(rootTr);
        pauseUI.ResetLocal();
        InGameUI inGameUI = GameObject.FindGameObjectWithTag("InGameUI").GetComponent<InGameUI>();
        inGameUI.ResetGauge(true);
        // Disabling the component stops this Update, so the state machine and pause checks halt
        // until something enables it again.
        enabled = false;
        Utility.SetupObjectOnPauseChange(true);
    }

    /// <summary>
    /// ポーズボタンが押下されている時間を更新を更新する
    /// </summary>
    private void UpdatePressTime()
    {
        InGameUI ingame = null;
        // With no touch, the timer resets. The gauge is reset only if time had built up, which
        // avoids a tag lookup on every idle frame.
        if (Input.touchCount <= 0)
        {
            if (m_pauseTimer.CurrentTime > 0f)
            {
                ingame = GameObject.FindGameObjectWithTag("InGameUI").GetComponent<InGameUI>();
                ingame.ResetGauge(true);
            }
            m_pauseTimer.Reset();
            return;
        }
        // On each frame with a touch, the same delta advances the timer and fills the gauge.
        m_pauseTimer.Update(Time.deltaTime);
        ingame = GameObject.FindGameObjectWithTag("InGameUI").GetComponent<InGameUI>();
        ingame.AddViewTime(Time.deltaTime);
    }
    /// <summary>
    /// 現在の状態がポーズ可能な状態なのかを調べる
    /// </summary>
    /// <returns>ポーズ可能ならばtrue</returns>
    private bool IsPausableState()
    {
        // This stays null until Start has built the state machine.
        if (m_stateManager == null)
        {
            return false;
        }
        // The LoadGame scene and the boot, game-over and answer stages never allow pausing.
        if (SceneManager.GetActiveScene().buildIndex == (int)SceneTypes.LoadGame
            || m_stateManager.CurrentState == States.Boot
            || m_stateManager.CurrentState == States.Gameover
            || m_stateManager.CurrentState == States.Answer
            || m_stateManager.CurrentState == States.WaitAnswer
            )
        {
            return false;
        }
        return true;
    }

    public void Select()
    {
        // Select input is forwarded to whichever state is current.
        m_stateManager.CurrentGameState.OnSelect();
    }

    public IState<GameStateManager.States> GetState(GameStateManager.States state)
    {
        // This exposes the state machine so states and other objects can look up a stage or switch
        // stages.
        return m_stateManager.GetState(state);
    }

    public void ChangeState(GameStateManager.States nextState)
    {
        m_stateManager.ChangeState(nextState);
    }

    #region Private Fields

    private StateManager<GameStateManager.States> m_stateManager = null;

    #endregion Private Fields
}
