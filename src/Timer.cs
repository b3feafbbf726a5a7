using UnityEngine;

/// <summary>
/// Counts elapsed time up to a duration. A negative duration means no limit: it never runs out.
/// </summary>
public class Timer
{
    public Timer(float duration)
    {
        Duration = duration;
        CurrentTime = 0.0f;
    }

    public float Duration { get; private set; }

    /// <summary>
    /// Elapsed time since the last reset.
    /// </summary>
    public float CurrentTime { get; private set; }

    /// <summary>
    /// Time left, never below zero.
    /// </summary>
    public float RemainingTime
    {
        get { return Mathf.Max(0.0f, Duration - CurrentTime); }
    }

    public bool IsTimeUp
    {
        get { return Duration >= 0.0f && CurrentTime >= Duration; }
    }

    public void Update(float delta)
    {
        CurrentTime += delta;
    }

    public void Reset()
    {
        CurrentTime = 0.0f;
    }

    /// <summary>
    /// Sets a new duration; the elapsed time starts again from zero unless isReset is false.
    /// </summary>
    public void SetDuration(float duration, bool isReset = true)
    {
        Duration = duration;
        if (isReset)
        {
            Reset();
        }
    }

    public void AddRemainingTime(float amount)
    {
        CurrentTime -= amount;
    }
}
