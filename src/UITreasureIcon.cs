/*
 * Shows the treasure icon matching the current game mode and plays the treasure voice when it
 * starts. Its end is reported by its UIImageEntryAnimation. StartFadeOut runs its own colour tween
 * on the child image and destroys the icon when that tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITreasureIcon : MonoBehaviour {
    [SerializeField]
    private List<Sprite> m_images;

    private Tweener<Color> m_colourTweener;
    private Image m_image;

    private UIImageEntryAnimation m_animator;

    public bool IsEndAnimation {
        get {
            return m_animator.IsTweenEnd;
        }
    }

    private void Start() {
        m_colourTweener = new Tweener<Color>(Color.Lerp);
        m_animator = GetComponent<UIImageEntryAnimation>();

        GameDefine.GameMode mode = GameData.Instance.LocalData.GameMode;
        // The game mode is clamped to 0..2, so m_images needs at least three sprites for every
        // mode from 2 upward.
        int index = Mathf.Clamp((int)mode, 0, 2);

        m_image = transform.GetChild(0).GetComponent<Image>();
        m_image.sprite = m_images[index];

        SoundManager.Instance.PlayVoice(SoundManager.VoiceType.Treasure);
    }

    private void Update() {
        if (m_colourTweener.IsActive) {
            m_colourTweener.Update(Time.deltaTime);

            m_image.color = m_colourTweener.CurrentValue;
        }
    }

    public void StartFadeOut(float duration) {
        m_colourTweener.Start(ColorDefine.WHITE, ColorDefine.TRANSPARENT_WHITE, duration, OnFadeEnd);
    }

    private void OnFadeEnd() {
        m_image.color = m_colourTweener.CurrentValue;
        // Sets the final colour before destroying the icon, which removes it from the menu's fade
        // sequence.
        Destroy(gameObject);
    }
}
