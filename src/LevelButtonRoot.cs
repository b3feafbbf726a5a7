/*
 * Lays out the level pages as one horizontal strip of button-manager instances, and keeps the page
 * index, title and menu background in step with the parent scroll snap. Start sizes the strip and
 * spawns the pages. Update then moves through one setup state per frame before it starts driving
 * the slide tween. OnPageChange owns the page index, which it clamps to the page range, and
 * ChangePage pairs it with a one-page slide.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class LevelButtonRoot : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
    GameObject m_leftArrow;
    [SerializeField]
    GameObject m_rightArrow;
    [SerializeField]
    MainMenuBackground m_background;
    [SerializeField]
    UITempleNameText m_titleText;
    [SerializeField]
    Image m_titleBackground;
    [SerializeField]
    List<Sprite> m_titleBackgroundsSprites;
    [SerializeField]
    LevelButtonManager.ReferenceData m_referenceData;
    [SerializeField]
    LevelButtonManager m_buttonManagerPrefab;
    [SerializeField]
    float m_moveDuration = 1.0f;
    [SerializeField]
    float m_pageWidth = 2380f;
    #endregion

    RectTransform m_transform;
    Vector3 m_startPosition;
    int m_currentPage;
    int m_pageCount;
    float m_width;
    Tweener<Vector3> m_moveTweener;
    HorizontalScrollSnap m_horizontalScroll;
    /// <summary>
    /// Advances once per frame in Update, from SetupPosition to SetupScroll to Max, and then stays
    /// at Max. OnPageChange uses it to tell setup apart from user paging.
    /// </summary>
    States m_state;
    public Sprite easy;
    public Sprite medium;
    public Sprite hard;
    enum States
    {
        SetupPosition,
        SetupScroll,
        Max,
    }

    // Accessor
    public int CurrentPage
    {
        get { return m_currentPage; }
    }

    public int LastPage
    {
        get { return m_pageCount - 1; }
    }

    void Start()
    {
        m_state = States.SetupPosition;
        m_moveTweener = new Tweener<Vector3>(Vector3.Lerp);
        m_horizontalScroll = GetComponentInParent<HorizontalScrollSnap>();
        m_transform = GetComponent<RectTransform>();

        m_pageCount = GameData.Instance.LevelPageCount;
        m_currentPage = 0;
        CalculateWidth();
        SetupStartPosition();
        CreatePages();
        SetArrowVisibility();

        m_titleText.GetComponent<Text>().color = Color.white;
        m_titleBackground.sprite = easy;
    }

    void CalculateWidth()
    {
        // Each page adds its width plus 100, so 3 pages of 2380 give 7140 + 300 = 7440. The height
        // is kept as it is.
        m_width = m_pageWidth * m_pageCount + (m_pageCount * 100);
        m_transform.sizeDelta = new Vector2(m_width, m_transform.rect.height);
    }

    void CreatePages()
    {
        // Page i lands at -start + 2530 × i with the default width, so the pages sit at -2530, 0
        // and 2530. This is the same step that MovePage slides by.
        float position = -m_startPosition.x;

        for (int i = 0; i < m_pageCount; i++)
        {
            LevelButtonManager instantiated = GameObject.Instantiate<LevelButtonManager>(m_buttonManagerPrefab);
            var rect = instantiated.transform as RectTransform;
            rect.SetParent(m_transform);
            rect.ResetLocal();
            rect.localPosition = new Vector3(position + (m_pageWidth * i), 0, 0);
            instantiated.SetupReference(m_referenceData);
            instantiated.PageNumber = i;
            position += 150;
        }
    }

    void SetArrowVisibility()
    {
    }

    void SetupScrollRect()
    {
        GetComponentInParent<HorizontalScrollSnap>().Setup();
    }

    void SetupStartPosition()
    {
        // The count cancels out and leaves pageWidth + 150, which is 2530 by default, up to float
        // rounding. The y and z values come from the current local position.
        float scale = (m_pageWidth + 150) * (1.0f / m_pageCount);
        float xPos = scale * m_pageCount;
        var pos = m_transform.localPosition;
        m_startPosition = new Vector3(xPos, pos.y, pos.z);
    }
    void Update()
    {
        if (m_state == States.SetupPosition)
        {
            // The position is applied in Update, and the scroll snap is set up only on the next
            // frame, after this position is in place.
            m_transform.localPosition = m_startPosition;
            m_state = States.SetupScroll;
        }
        else if (m_state == States.SetupScroll)
        {
            SetupScrollRect();
            // Jumps to the page of the saved level with one NextScreen call per page.
            ChangeMultiplePages(GetStartPageNumber());
            m_state = States.Max;
        }

        else
        {
            if (m_moveTweener.IsActive)
            {
                m_moveTweener.Update(Time.deltaTime);
                m_transform.localPosition = m_moveTweener.CurrentValue;
            }
        }

    }

    public void NextPage()
    {
    }
    public void PreviousPage()
    {
    }

    public void ChangePage(int amountToAdd)
    {
        // The index updates before the slide. The slide runs against the sign of amountToAdd, so a
        // positive amount moves the strip toward negative x.
        OnPageChange();
        MovePage(-amountToAdd);
    }
    void MovePage(int amountToAdd)
    {
        float dir = 1.0f;
        if (amountToAdd < 0)
        {
            dir = -1.0f;
        }
        // The shift is one page, its width plus the 150 between pages, and only the sign of
        // amountToAdd is used.
        m_moveTweener.Start(m_transform.localPosition, m_transform.localPosition + new Vector3((m_pageWidth + 150) * dir, 0, 0),
                            m_moveDuration, TweenType.Ease, null);
    }

    public void OnPageChange()
    {
        
        // ページ数を真ん中から前に進めたり、後ろに進めたりする
        m_currentPage = Mathf.Clamp(m_currentPage + m_horizontalScroll.Direction, 0, LastPage);
        // After setup, the background cross-fades over the slide duration. During setup, the index
        // goes up by one more after the clamp and the background changes at once.
        if (m_state == States.Max)
        {
            m_background.ChangeBackgroundToIndex(m_currentPage, m_moveDuration);
        }
        else
        {
            m_currentPage++;
            m_background.SetImageByIndex(m_currentPage);
        }
        m_titleText.SetupMessage(m_currentPage);
        // Only pages 0 to 2 have a title sprite; any other page keeps the sprite already shown.
        switch (m_currentPage)
        {
            case 0:
                m_titleBackground.sprite = easy;
                break;
            case 1:
                m_titleBackground.sprite = medium;
                break;
            case 2:
                m_titleBackground.sprite = hard;
                break;
        }
    }

    Sprite GetBackgroundSprite()
    {
        return Utility.PickMenuSprite(m_titleBackgroundsSprites, m_currentPage);
    }
    MessageDataTable.MessageType GetTitleMessageType()
    {
        // Relies on enum order: page 0 gives SIMPLE, and page 1 gives the value after it.
        return MessageDataTable.MessageType.SIMPLE + m_currentPage;
    }
    int GetStartPageNumber()
    {
        // Levels are numbered from 1 (0 is the tutorial), so with 8 levels a page, levels 0 to 8
        // map to page 0 and levels 9 to 16 map to page 1.
        int level = Mathf.Clamp(GameData.Instance.LocalData.SelectedLevel - 1, 0, int.MaxValue);
        return Mathf.RoundToInt(level / GameDefine.LEVEL_COUNT_PER_PAGE);
    }

    void ChangeMultiplePages(int pageNumber)
    {
        // A page number of zero or less leaves the scroll snap where it is.
        for (int i = 0; i < pageNumber; i++)
        {
            m_horizontalScroll.NextScreen();
        }
    }
}
