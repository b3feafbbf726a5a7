/*
 * Applies the entry animation's colour to the target Text, and to its children when
 * m_isChangeChildColour is set. It calls m_onEntryEnd on any colour update made after the tweener
 * has stopped.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     UIEntryAnimation subclass for UI.Text
/// </summary>
public class UITextEntryAnimation : UIEntryAnimation<Text> {
    [SerializeField]
    private bool m_isChangeChildColour;

    protected override void UpdateColour() {
        m_target.color = m_colourTweener.CurrentValue;

        if (m_isChangeChildColour) {
            int childrenCount = m_childUIElements.Length;

            for (int i = 0; i < childrenCount; i++) {
                m_childUIElements[i].color = m_colourTweener.CurrentValue;
            }
        }

        if (!m_colourTweener.IsActive && m_onEntryEnd != null) {
            m_onEntryEnd();
        }
    }
}
