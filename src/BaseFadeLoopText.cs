using UnityEngine;

/// <summary>
///     Loops a text's colour between two colours, back and forth. The subclass finds the text
///     component and shows m_colourTweener's value.
/// </summary>
public abstract class BaseFadeLoopText<T> : MonoBehaviour {
    [SerializeField]
    private Color m_fromColour = ColorDefine.WHITE;

    [SerializeField]
    private Color m_toColour = ColorDefine.TRANSPARENT_WHITE;

    [SerializeField]
    private float m_duration = 1.0f;

    protected T m_text;
    protected Tweener<Color> m_colourTweener;

    protected virtual void Start() {
        SetupTextComponent();
        m_colourTweener = new Tweener<Color>(Color.Lerp);
        StartLoop(m_fromColour, m_toColour);
    }

    protected virtual void Update() {
        m_colourTweener.Update(Time.deltaTime);
        UpdateTextColour();
    }

    protected abstract void SetupTextComponent();

    protected abstract void UpdateTextColour();

    private void StartLoop(Color from, Color to) {
        // Each end starts the way back.
        m_colourTweener.Start(from, to, m_duration, () => StartLoop(to, from));
    }
}
