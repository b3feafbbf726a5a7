using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICountUpText : MonoBehaviour {
    [SerializeField]
    private int m_target;

    [SerializeField]
    private int m_durationFrames = 60;

    [SerializeField]
    private bool m_isCountOnStart;

    [SerializeField]
    private UnityEvent m_onCountupEndEvent;

    private Text m_text;

    private void Start() {
        m_text = GetComponent<Text>();

        if (m_isCountOnStart) {
            StartCounting();
        }
    }

    public void StartCounting() {
        StartCoroutine(CountUp());
    }

    private IEnumerator CountUp() {
        // Step grows with the target so the count takes roughly m_durationFrames frames. Example:
        // target 600 over 60 frames steps by 11. The count ends showing the target itself.
        for (int i = 0; i < m_target; i += 1 + (m_target / m_durationFrames)) {
            m_text.text = i.ToString();

            yield return new WaitForEndOfFrame();
        }
        m_text.text = m_target.ToString();

        if (m_onCountupEndEvent != null) {
            m_onCountupEndEvent.Invoke();
        }

        yield return 0;
    }

    public void SetTarget(int target) {
        // Negative targets become 0, which skips the loop and fires the end event immediately.
        m_target = Mathf.Clamp(target, 0, int.MaxValue);
    }
}
