/*
 * Binds the looping fade to a TextMesh, fetching it during setup and copying the colour tweener's
 * current value into it.
 */
using UnityEngine;

/// <summary>
///     UIFadeLoopText subclass for TextMesh.
/// </summary>
public class UIFadeLoopText3D : BaseFadeLoopText<TextMesh> {
    protected override void SetupTextComponent() {
        m_text = GetComponent<TextMesh>();
    }

    protected override void UpdateTextColour() {
        m_text.color = m_colourTweener.CurrentValue;
    }
}
