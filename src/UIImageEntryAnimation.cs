/*
 * Applies the entry animation's current colour to the target Image and to every element of
 * m_childUIElements, so the children fade in step with it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     UIEntryAnimation subclass for UI.Image
/// </summary>
public class UIImageEntryAnimation : UIEntryAnimation<Image> {
    protected override void UpdateColour() {
        m_target.color = m_colourTweener.CurrentValue;

        int childrenCount = m_childUIElements.Length;

        for (int i = 0; i < childrenCount; i++) {
            m_childUIElements[i].color = m_colourTweener.CurrentValue;
        }
    }
}
