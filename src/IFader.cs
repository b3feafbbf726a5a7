using System;
using UnityEngine;

/// <summary>
/// Base of the screen faders: tweens a colour and hands each step to the subclass to show.
/// The end callback runs after IsFading has turned false, so it may start the next fade.
/// </summary>
public abstract class IFader : MonoBehaviour
{
    private Tweener<Color> m_colourTweener = new Tweener<Color>(Color.Lerp);

    private float m_duration;

    public bool IsFading
    {
        get { return m_colourTweener.IsActive; }
    }

    /// <summary>
    /// The colour shown now (as last set by a fade step or SetColour).
    /// </summary>
    public abstract Color CurrentColour { get; }

    public abstract void SetColour(Color colour);

    public void StartFade(Color from, Color to)
    {
        StartFade(from, to, GameDefine.FADE_DURATION);
    }

    public void StartFade(Color from, Color to, float duration)
    {
        StartFade(from, to, duration, null);
    }

    public void StartFade(Color from, Color to, float duration, Action onEnd)
    {
        m_duration = duration;
        SetColour(from);
        m_colourTweener.Start(from, to, duration, () =>
        {
            // The last colour is shown before the callback, which may change scene or fade again.
            SetColour(to);
            if (onEnd != null)
            {
                onEnd();
            }
        });
    }

    /// <summary>
    /// Ends a running fade at once: the target colour is shown and the end callback runs.
    /// </summary>
    public void SkipToEnd()
    {
        if (IsFading)
        {
            m_colourTweener.Update(m_duration);
        }
    }

    protected virtual void Update()
    {
        if (!m_colourTweener.IsActive)
        {
            return;
        }

        m_colourTweener.Update(Time.deltaTime);

        // A finished fade has already set its colour in the end callback.
        if (m_colourTweener.IsActive)
        {
            SetColour(m_colourTweener.CurrentValue);
        }
    }
}
