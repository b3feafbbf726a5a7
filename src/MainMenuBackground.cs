/*
 * Cross-fades the menu background between sprites picked by index. A change starts a tween that
 * takes a second image from clear to opaque while the base image fades out by the same amount.
 * When the tween ends, the base image takes the new sprite at full opacity and the second image is
 * destroyed. A wait timer can hold the fade back before it advances.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainMenuBackground : MonoBehaviour
{
    [SerializeField]
    List<Sprite> m_backgroundImages;
    [SerializeField]
    Image m_imagePrefab;
    [SerializeField]
    float m_waitDuration;
    [SerializeField]
    float m_fadeDuration;

    Image m_image;
    Image m_secondaryImage;
    Tweener<float> m_alphaTweener;
    RectTransform m_transform;
    /// <summary>
    /// Holds back tween updates until the wait duration set by the last change has passed.
    /// </summary>
    Timer m_timer;
    int m_currentIndex;

    enum SpriteTypes
    {
        Odd,   // 奇数
        Even,  // 偶数
        Editor,// エディター
    }

    // Use this for initialization
    void Start()
    {
        m_transform = GetComponent<RectTransform>();
        m_alphaTweener = new Tweener<float>(Mathf.Lerp);
        m_image = GetComponent<Image>();
        m_image.sprite = GetSprite(m_currentIndex);
        m_timer = new Timer(0f);
    }

    Sprite GetSprite(int index)
    {
        return Utility.PickMenuSprite(m_backgroundImages, index);
    }

    // Update is called once per frame
    void Update()
    {
        m_timer.Update(Time.deltaTime);

        // 次のフェード待ち時間が来るまで何もしない
        if (!m_timer.IsTimeUp)
        {
            return;
        }
        UpdateFade();
    }

    void UpdateFade()
    {
        if (!m_alphaTweener.IsActive)
        {
            return;
        }

        m_alphaTweener.Update(Time.deltaTime);
        // Colours update only while the tween is still running after this step. The final step is
        // left to OnFadeEnd, the tween's end callback.
        if (m_alphaTweener.IsActive)
        {
            UpdateAlphaColour();
        }
    }

    void UpdateAlphaColour()
    {
        m_secondaryImage.color = new Color(1, 1, 1, m_alphaTweener.CurrentValue);
        // An alpha of 0.3 on the new image gives 0.7 on the old one.
        m_image.color = new Color(1, 1, 1, 1 - m_alphaTweener.CurrentValue);
    }

    void OnFadeEnd()
    {
        UpdateAlphaColour();
        m_image.sprite = GetSprite(m_currentIndex);
        m_image.color = ColorDefine.WHITE;
        Destroy(m_secondaryImage.gameObject);
        m_secondaryImage = null;
    }

    public void MoveNext()
    {
        ChangeBackground(1, m_fadeDuration, m_waitDuration);
    }

    public void MoveBack()
    {
        ChangeBackground(-1, m_fadeDuration, m_waitDuration);
    }

    public void ChangeBackground(int move, float duration, float waitDuration = 0.0f)
    {
        ChangeBackgroundToIndex(m_currentIndex + move, duration, waitDuration);
    }

    public void ChangeBackgroundToIndex(int newIndex, float duration, float waitDuration = 0.0f)
    {

        // A change during a running fade reuses the second image. It also snaps the base image to
        // the previous target sprite, so the new fade starts from that sprite.
        if (m_secondaryImage == null)
        {
            m_secondaryImage = Instantiate(m_imagePrefab);
            m_secondaryImage.transform.SetParent(m_transform);
            m_secondaryImage.transform.ResetLocal();
        }
        else
        {
            m_image.sprite = GetSprite(m_currentIndex);
        }

        m_secondaryImage.sprite = GetSprite(newIndex);
        m_secondaryImage.color = ColorDefine.TRANSPARENT_WHITE;
        m_alphaTweener.Start(0.0f, 1.0f, duration, OnFadeEnd);
        m_currentIndex = newIndex;
        m_timer.SetDuration(waitDuration, true);
    }
    // とりあえずループはなし
    bool IsInvalidIndex(int index)
    {
        return (index < 0 || index >= m_backgroundImages.Count);
    }

    public void SetImageByIndex(int index)
    {
        // Switches the sprite at once with no fade, and leaves any second image as it is.
        m_currentIndex = index;
        m_image.sprite = GetSprite(index);
    }
}
