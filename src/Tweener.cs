using System;

/// <summary>
/// How the tween progress is shaped.
/// </summary>
public enum TweenType
{
    Linear,
    /// <summary>
    /// Ease in and out.
    /// </summary>
    Ease,
}

/// <summary>
/// Moves a value from one end to the other over a duration using the given lerp.
/// </summary>
public class Tweener<T>
{
    private Func<T, T, float, T> m_lerp;
    private T m_from;
    private T m_to;
    private float m_duration;
    private float m_time;
    private TweenType m_type;
    private Action m_onEnd;

    public Tweener(Func<T, T, float, T> lerp)
    {
        m_lerp = lerp;
    }

    public bool IsActive { get; private set; }

    public T CurrentValue { get; private set; }

    public void Start(T from, T to, float duration, Action onEnd = null)
    {
        Start(from, to, duration, TweenType.Linear, onEnd);
    }

    public void Start(T from, T to, float duration, TweenType type, Action onEnd)
    {
        m_from = from;
        m_to = to;
        m_duration = duration;
        m_type = type;
        m_onEnd = onEnd;
        m_time = 0.0f;
        CurrentValue = from;
        IsActive = true;
    }

    /// <summary>
    /// Plays the last tween backwards with the same duration, type and end callback.
    /// </summary>
    public void StartReverse()
    {
        Start(m_to, m_from, m_duration, m_type, m_onEnd);
    }

    public void Update(float delta)
    {
        if (!IsActive)
        {
            return;
        }

        m_time += delta;
        if (m_time < m_duration)
        {
            float t = m_time / m_duration;
            if (m_type == TweenType.Ease)
            {
                t = t * t * (3.0f - 2.0f * t);
            }
            CurrentValue = m_lerp(m_from, m_to, t);
            return;
        }

        // Inactive before the callback, so the callback may start the next tween.
        CurrentValue = m_to;
        IsActive = false;
        if (m_onEnd != null)
        {
            m_onEnd();
        }
    }
}
