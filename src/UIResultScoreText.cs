/*
 * Shows the remaining time and its score as two count-up texts, with both targets set in Start
 * from the same remaining time. OnScoreEnd sets IsEnd, and Close fades both text roots out.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIResultScoreText : MonoBehaviour {
    [SerializeField]
    private UITextEntryAnimation m_timeTextRoot;

    [SerializeField]
    private UITextEntryAnimation m_scoreTextRoot;

    [SerializeField]
    private UICountUpText m_remainingTimeText;

    [SerializeField]
    private UICountUpText m_socreText;

    private bool m_isEnd;

    public bool IsEnd {
        get {
            return m_isEnd;
        }
    }

    private void Start() {
        m_isEnd = false;

        float remainingTime = Utility.GetRemainingTime();
        int remainingScore = ScoreCalculator.CalculateScoreFromTime(remainingTime);

        m_remainingTimeText.SetTarget(Mathf.RoundToInt(remainingTime));
        m_socreText.SetTarget(remainingScore);
    }

    public void OnScoreEnd() {
        m_isEnd = true;
    }

    public void Close() {
        CloseText(m_timeTextRoot);
        CloseText(m_scoreTextRoot);
    }

    private void CloseText(UITextEntryAnimation text) {
        // The entry animations are reused for the exit, so their types are reset and their events
        // cleared before the fade-out starts.
        text.SetupTypes(false, false, true);
        text.ClearEvents();
        text.StartFadeOut();
    }
}
