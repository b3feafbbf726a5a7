using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
///     Fades a Graphic (and the Graphics under it) in on entry. The sequence has three parts, each
///     switched by SetupTypes: fade in, stay, fade out. The subclass shows m_colourTweener's value
///     in UpdateColour. The target is the first T on this object or under it.
/// </summary>
public abstract class UIEntryAnimation<T> : MonoBehaviour where T : Graphic {
    [SerializeField]
    private float m_fadeInDuration = 0.5f;

    [SerializeField]
    private float m_stayDuration = 1.0f;

    [SerializeField]
    private float m_fadeOutDuration = 0.5f;

    [SerializeField]
    private bool m_isFadeIn = true;

    [SerializeField]
    private bool m_isStay = false;

    [SerializeField]
    private bool m_isFadeOut = false;

    /// <summary>
    ///     Runs once when the entry sequence ends.
    /// </summary>
    [SerializeField]
    private UnityEvent m_onEntryEndEvent = new UnityEvent();

    protected T m_target;
    protected Graphic[] m_childUIElements;
    protected Tweener<Color> m_colourTweener;
    /// <summary>
    ///     The end events, run when the sequence ends; cleared once run or by ClearEvents.
    /// </summary>
    protected Action m_onEntryEnd;

    private Color m_colour;
    private bool m_isEnd;
    private bool m_isDestroyOnEnd;

    /// <summary>
    ///     Length of the parts switched on.
    /// </summary>
    public float TotalDuration {
        get {
            return (m_isFadeIn ? m_fadeInDuration : 0f) + (m_isStay ? m_stayDuration : 0f) + (m_isFadeOut ? m_fadeOutDuration : 0f);
        }
    }

    /// <summary>
    ///     True once the last started part has ended.
    /// </summary>
    public bool IsTweenEnd {
        get {
            return m_isEnd;
        }
    }

    protected virtual void Awake() {
        m_target = GetComponentInChildren<T>();
        m_colour = m_target.color;
        m_colourTweener = new Tweener<Color>(Color.Lerp);

        var graphics = GetComponentsInChildren<Graphic>();
        m_childUIElements = Array.FindAll(graphics, g => g != m_target);
    }

    protected virtual void Start() {
        m_onEntryEnd = OnEntryEnd;
        StartFadeIn();
    }

    /// <summary>
    ///     Colours are written only while a part runs (its last step included), so others may
    ///     colour the Graphics afterwards.
    /// </summary>
    protected virtual void Update() {
        if (!m_colourTweener.IsActive) {
            return;
        }

        m_colourTweener.Update(Time.deltaTime);
        UpdateColour();
    }

    protected abstract void UpdateColour();

    /// <summary>
    ///     Switches the parts of the sequence on or off.
    /// </summary>
    public void SetupTypes(bool isFadeIn, bool isStay, bool isFadeOut) {
        m_isFadeIn = isFadeIn;
        m_isStay = isStay;
        m_isFadeOut = isFadeOut;
    }

    public void ClearEvents() {
        m_onEntryEnd = null;
    }

    /// <summary>
    ///     Fades out now, from the full colour.
    /// </summary>
    public void StartFadeOut() {
        m_isEnd = false;
        m_colourTweener.Start(m_colour, Transparent(m_colour), m_fadeOutDuration, OnEnd);
    }

    /// <summary>
    ///     Fades out now, then destroys this object.
    /// </summary>
    public void StartClose() {
        m_isDestroyOnEnd = true;
        StartFadeOut();
    }

    private void StartFadeIn() {
        if (!m_isFadeIn) {
            StartStay();
            return;
        }

        m_colourTweener.Start(Transparent(m_colour), m_colour, m_fadeInDuration, StartStay);
    }

    private void StartStay() {
        if (!m_isStay) {
            StartFadeOutPart();
            return;
        }

        m_colourTweener.Start(m_colour, m_colour, m_stayDuration, StartFadeOutPart);
    }

    private void StartFadeOutPart() {
        if (!m_isFadeOut) {
            OnEnd();
            return;
        }

        StartFadeOut();
    }

    private void OnEnd() {
        m_isEnd = true;

        if (m_onEntryEnd != null) {
            m_onEntryEnd();
        }

        if (m_isDestroyOnEnd) {
            Destroy(gameObject);
        }
    }

    private void OnEntryEnd() {
        m_onEntryEnd = null;
        m_onEntryEndEvent.Invoke();
    }

    private static Color Transparent(Color colour) {
        return new Color(colour.r, colour.g, colour.b, 0f);
    }
}
