using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the tutorial table's lines one after another in its Text, each for m_lineDuration seconds,
/// then clears the text.
/// </summary>
public class UITutorialSubtitle : MonoBehaviour
{
    [SerializeField]
    private float m_lineDuration = 3.0f;

    private Text m_text;
    private Timer m_timer;
    private int m_lineIndex;
    private bool m_isPlaying;

    private void Awake()
    {
        m_text = GetComponentInChildren<Text>();
        m_timer = new Timer(m_lineDuration);
        m_text.text = string.Empty;
    }

    /// <summary>
    /// Starts from the first line.
    /// </summary>
    public void Play()
    {
        m_lineIndex = 0;
        m_isPlaying = true;
        ShowLine();
    }

    private void Update()
    {
        if (!m_isPlaying)
        {
            return;
        }

        m_timer.Update(Time.deltaTime);
        if (m_timer.IsTimeUp)
        {
            ++m_lineIndex;
            ShowLine();
        }
    }

    private void ShowLine()
    {
        var table = TableManager.Instance.TutorialTable;
        if (table == null || m_lineIndex >= table.Count)
        {
            m_isPlaying = false;
            m_text.text = string.Empty;
            return;
        }

        m_text.text = table.GetMessage(m_lineIndex);
        m_timer.Reset();
    }
}
