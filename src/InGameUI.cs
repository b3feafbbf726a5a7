/*
 * Drives the in-game gauge and the tutorial subtitle. Start uses the local game data to decide
 * whether the gauge is shown and whether a tutorial subtitle is created. The first Update takes
 * the game state manager's pause time as the gauge's full duration and hides the gauge. Callers
 * then add elapsed time through AddViewTime, which shows the gauge, and clear it with ResetGauge.
 * IsGaugeFull reports when the added time has reached the full duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameUI : MonoBehaviour
{
    [SerializeField]
    private Slider m_itemGuage = null;

    [SerializeField]
    private Transform m_textParent = null;

    [SerializeField]
    private UITutorialSubtitle m_tutorialSubtitlePrefab = null;

    [SerializeField]
    private IFader m_fader = null;

    private UITutorialSubtitle m_tutorialSubtitle = null;

    // ゲージの経過時間
    float m_currentDuration = 0f;

    bool m_isInitialized = false;

    // ビューモード可能な時間
    float m_viewDuration = 1.0f;

    /// <summary>
    /// Compares the raw time, not the clamped bar value, so it stays true while the time is past
    /// the full duration.
    /// </summary>
    public bool IsGaugeFull { get { return m_currentDuration >= m_viewDuration; } }

    public IFader Fader { get { return m_fader; } }

    private void Start()
    {
        if (!SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial)
        {
            m_itemGuage.gameObject.SetActive(false);
        }

        // チュートリアルだったら表示
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTutorial && !SingletonMonoBehaviour<GameData>.Instance.LocalData.IsExhibitionMode)
        {
            // The subtitle exists only under these conditions, so StartSubtitle checks it for
            // null.
            m_tutorialSubtitle = Instantiate(m_tutorialSubtitlePrefab);
            m_tutorialSubtitle.transform.SetParent(m_textParent);
            m_tutorialSubtitle.transform.ResetLocal();
        }
    }

    private void Update()
    {
        if (!m_isInitialized)
        {
            // Done once in the first Update rather than in Start; until then the default of 1 is
            // the full duration.
            m_viewDuration = Utility.FindGameStateManager().PauseTime;

            m_itemGuage.gameObject.SetActive(false);

            m_isInitialized = true;
        }
    }

    /// <summary>
    /// ゲージ初期化
    /// </summary>
    /// <param name="isHide">隠蔽するか</param>
    public void ResetGauge(bool isHide = true)
    {
        m_currentDuration = 0.0f;
        UpdateBar();

        if (isHide)
        {
            m_itemGuage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ゲージ経過時間を加算
    /// </summary>
    /// <param name="amount">加算量</param>
    /// <returns>バーの残量</returns>
    public float AddViewTime(float amount)
    {
        m_itemGuage.gameObject.SetActive(true);

        m_currentDuration += amount;
        UpdateBar();

        // Returns the clamped 0 to 1 fill ratio, not the added time: with a full duration of 2, a
        // total of 1.5 gives 0.75 and a total of 3 gives 1.
        return m_itemGuage.value;
    }

    // ゲージを更新.
    protected virtual void UpdateBar()
    {
        m_itemGuage.value = Mathf.Clamp(m_currentDuration / m_viewDuration, 0f, 1f);
    }

    /// <summary>
    /// チュートリアル字幕再生開始
    /// </summary>
    public void StartSubtitle()
    {
        if (m_tutorialSubtitle != null)
        {
            m_tutorialSubtitle.Play();
        }
    }
}
