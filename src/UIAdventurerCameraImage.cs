/*
 * Animates the answer-screen camera image with three tweeners: one for colour, one for size and
 * one for local position. Update copies each active tweener's value into the RawImage and
 * RectTransform every frame. FadeOut and ScaleDown replay the last started tween in reverse, so
 * they depend on StartEntry and ScaleUp having run first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     Camera image shown on the answer screen.
/// </summary>
public class UIAdventurerCameraImage : MonoBehaviour {
    private RawImage m_image;

    private Tweener<Color> m_colourTweener;
    private Tweener<Vector2> m_scaleTweener;
    private Tweener<Vector2> m_positionTweener;

    private RectTransform m_transform;
    /// <summary>
    /// Size recorded at Start; it is the starting size for ScaleUp and the size ScaleDown returns
    /// to.
    /// </summary>
    private Rect m_startRect;

    public Texture ReplacementTexture;

    public bool IsScaling {
        get {
            return m_scaleTweener.IsActive || m_positionTweener.IsActive;
        }
    }

    public bool IsFading {
        get {
            return m_colourTweener.IsActive;
        }
    }

    private void Start() {
        m_image = GetComponent<RawImage>();
        m_transform = GetComponent<RectTransform>();

        m_colourTweener = new Tweener<Color>(Color.Lerp);
        m_scaleTweener = new Tweener<Vector2>(Vector2.Lerp);
        m_positionTweener = new Tweener<Vector2>(Vector2.Lerp);

        m_startRect = m_transform.rect;
    }

    private void Update() {
        if (m_colourTweener.IsActive) {
            m_colourTweener.Update(Time.deltaTime);

            m_image.color = m_colourTweener.CurrentValue;
        }

        // Size and position always start together with the same duration, so both are advanced and
        // applied as a pair.
        if (IsScaling) {
            m_scaleTweener.Update(Time.deltaTime);
            m_positionTweener.Update(Time.deltaTime);

            m_transform.localPosition = new Vector3(m_positionTweener.CurrentValue.x, m_positionTweener.CurrentValue.y, 0.0f);
            m_transform.sizeDelta = m_scaleTweener.CurrentValue;
        }
    }

    public void StartEntry(float duration) {
        m_colourTweener.Start(m_image.color, Color.white, duration, OnEnterEnd);
    }

    public void FadeOut(float duration) {
        // Reverses the entry tween, going from white back to the colour the image had when
        // StartEntry ran.
        m_colourTweener.StartReverse();
    }

    /// <summary>
    ///     Called when entry ends.
    /// </summary>
    private void OnEnterEnd() {
    }
    public void ScaleUp(float duration) {
        RawImage image = GetComponent<RawImage>();
        // The texture is swapped before enlarging and is not restored by ScaleDown.
        image.texture = ReplacementTexture;

        Vector3 pos = m_transform.localPosition;

        Rect parentRect = (m_transform.parent as RectTransform).rect;
        // Grows from the recorded size to the parent's full size while moving to the parent's
        // origin. For example, a 200x150 image inside a 1080x1920 parent ends at 1080x1920.
        m_scaleTweener.Start(new Vector2(m_startRect.width, m_startRect.height), new Vector2(parentRect.width, parentRect.height), duration);
        m_positionTweener.Start(new Vector2(pos.x, pos.y), Vector2.zero, duration, null);
    }

    public void ScaleDown(float duration) {
        m_scaleTweener.StartReverse();
        m_positionTweener.StartReverse();
    }
}
