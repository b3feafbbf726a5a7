/*
 * Drives the answer screen's UI for the Answer state: its buttons, subtitle, countdown, camera
 * image, treasure icon, treasure background and result score. The treasure icon, score text and
 * level-complete window are instantiated from prefabs under this object's first child.
 * IsTreasureAnimating and IsShowScoreEnd read those instances without null checks, so
 * CreateTreasure and CreateScoreText must run before them. The start subtitle is only stored when
 * set and is shown on the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerMenu : MonoBehaviour {
    // UI GameObjects
    [SerializeField]
    private AnswerButton m_answerButton;

    [SerializeField]
    private ChangeSceneButton m_returnButton;

    [SerializeField]
    private Subtitle m_subtitle;

    [SerializeField]
    private Text m_countdown;

    [SerializeField]
    private UIAdventurerCameraImage m_cameraImage;

    [SerializeField]
    private IFader m_treasureBackground;

    [SerializeField]
    private GameObject m_levelCompleteWindowPrefab;

    [SerializeField]
    private UITreasureIcon m_treasurePrefab;

    [SerializeField]
    private UIResultScoreText m_resultScorePrefab;

    /// <summary>
    /// Holds the text from SetStartSubtitle until the first Update shows it, then is emptied.
    /// </summary>
    private string m_startText;
    private bool m_isInitialized;
    /// <summary>
    /// Overlay colour for the treasure background: black at 40% opacity.
    /// </summary>
    private readonly Color _BG_TARGET_COLOUR = new Color(0.0f, 0.0f, 0.0f, 0.4f);

    private UITreasureIcon m_treasureImage;
    private UIResultScoreText m_resultScore;

    public bool IsCameraImageScaling {
        get {
            return m_cameraImage.IsScaling;
        }
    }

    public bool IsCameraImageFading {
        get {
            return m_cameraImage.IsFading;
        }
    }

    public bool IsTreasureAnimating {
        get {
            return !m_treasureImage.IsEndAnimation;
        }
    }

    private void Start() {
        // Buttons start hidden until the state enables them.
        EnableButtons(false);

        var fader = Utility.FindFader();
        // Passing true keeps the fader's world position while it moves under the UI root.
        fader.transform.SetParent(transform.GetChild(0), true);
    }

    private void OnDestroy() {
        if (!SoundManager.HasInstance) {
            return;
        }

        // The seven voice types Forward through Treasure are removed when the menu is destroyed.
        int voiceCount = 7;

        // Forward + i walks consecutive enum values, so this assumes the seven voice types are
        // declared contiguously starting at Forward.
        for (int i = 0; i < voiceCount; i++) {
            SoundManager.Instance.RemoveVoice(SoundManager.VoiceType.Forward + i);
        }
    }

    private void Update() {
        // Showing the start text here lets it be set before the subtitle is ready. If the subtitle
        // is still not ready on this first frame, the text is lost because SetSubtitle returns
        // early.
        if (!m_isInitialized) {
            m_isInitialized = true;

            SetSubtitle(m_startText);
            m_startText = string.Empty;
        }
    }

    /// <summary>
    ///     Enables buttons
    /// </summary>
    /// <param name="isEnable">Sets active state of buttons.</param>
    public void EnableButtons(bool isEnable) {
        m_answerButton.gameObject.SetActive(isEnable);
        m_returnButton.gameObject.SetActive(isEnable);
    }

    public void SetStartSubtitle(string text) {
        m_startText = text;
    }

    /// <summary>
    ///     Clears subtitle
    /// </summary>
    public void ClearSubtitle() {
        SetSubtitle(string.Empty);
    }

    /// <summary>
    ///     Sets subtitle
    /// </summary>
    /// <param name="text">Sets subtitle text.</param>
    public void SetSubtitle(string text) {
        // Text passed before the subtitle is ready is dropped, not queued.
        if (!m_subtitle.IsReady) {
            return;
        }

        m_subtitle.SetText(text);
    }

    public void OnAnswerCheckEnd() {
        SetSubtitle(string.Empty);

        var window = Instantiate(m_levelCompleteWindowPrefab);
        window.transform.SetParent(transform.GetChild(0), false);
    }

    public void SetCountdownText(float time, float maxTime) {
        // Clamps before flooring, so the display never drops below 1. For example, 0.3 shows 1,
        // and 4.7 with a maximum of 10 shows 4.
        m_countdown.text = Mathf.FloorToInt(Mathf.Clamp(time, 1, maxTime)).ToString();
    }

    public void StartCameraImageEntry(float duration) {
        m_cameraImage.StartEntry(duration);
    }

    public void FadeCameraImage(float duration) {
        // Each later step checks for null, so this works whether or not the treasure, background
        // and score were created or already destroyed.
        m_cameraImage.FadeOut(duration);

        if (m_treasureImage != null) {
            m_treasureImage.StartFadeOut(duration);
        }

        if (m_treasureBackground != null) {
            // Starts from the current colour, so a fade that is still running continues smoothly.
            m_treasureBackground.StartFade(m_treasureBackground.CurrentColour, ColorDefine.TRANSPARENT_BLACK, duration);
        }

        if (m_resultScore != null) {
            m_resultScore.Close();
        }
    }

    public void StartCameraImageScale(float duration, bool isScaleUp) {
        if (isScaleUp) {
            m_cameraImage.ScaleUp(duration);
        } else {
            m_cameraImage.ScaleDown(duration);
        }
    }

    public void DestroyCountdown() {
        Destroy(m_countdown.gameObject);
        // Once this is null, SetCountdownText must not be called again.
        m_countdown = null;
    }

    public void DisableCameraImage() {
        m_cameraImage.gameObject.SetActive(false);
    }

    public void CreateTreasure() {
        m_treasureImage = Instantiate(m_treasurePrefab);
        m_treasureImage.transform.SetParent(transform.GetChild(0), false);
    }

    public void StartTreasureBackgroundFade() {
        // Fades from transparent to the 40% overlay. There is no null check, so this must run
        // before DestroyTreasureBackground.
        m_treasureBackground.StartFade(ColorDefine.TRANSPARENT_BLACK, _BG_TARGET_COLOUR);
    }

    public void DestroyTreasureBackground() {
        if (m_treasureBackground == null) {
            return;
        }

        Destroy(m_treasureBackground.gameObject);
        m_treasureBackground = null;
    }

    public void CreateScoreText() {
        m_resultScore = Instantiate(m_resultScorePrefab);
        m_resultScore.transform.SetParent(transform.GetChild(0), false);
    }

    public void DestroyScoreText() {
        if (m_resultScore == null) {
            return;
        }

        Destroy(m_resultScore.gameObject);
        m_resultScore = null;
    }

    /// <summary>
    /// Requires CreateScoreText to have run and DestroyScoreText not to have run.
    /// </summary>
    public bool IsShowScoreEnd {
        get {
            return m_resultScore.IsEnd;

        }
    }

}
