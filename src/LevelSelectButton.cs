/*
 * Drives one level button on a level page. At Start it fills its icons, label and view count from
 * the page's score data, and a click stores the level and opens the mode-select window. It also
 * passes the drag events that land on it to the parent ScrollRect and HorizontalScrollSnap, so the
 * page still scrolls, and a drag that barely moves counts as a click. Setup must run before Start,
 * because both the icons and the label read the manager it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelSelectButton : UIMainMenuText, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    #region SerializeField
    [SerializeField]
    int m_level;
    [SerializeField]
    SceneTypes m_sceneIndexToLoad = SceneTypes.LoadGame;
    [SerializeField]
    GameObject m_windowPrefab;
    [SerializeField]
    RectTransform m_windowParent;
    [SerializeField]
    List<Sprite> m_itemIcons;
    #endregion

    #region private
    float m_dragDistance;
    Vector2 m_dragStartPosition;
    ScrollRect m_scrollRect;
    HorizontalScrollSnap m_scrollSnap;
    Transform m_transform;
    LevelButtonManager m_manager;
    bool m_isDragged;
    bool m_canClick = true;
    #endregion

    #region const
    /// <summary>
    /// This is compared with a squared pixel distance, so a pointer that moves less than about 1.58
    /// pixels still counts as a click.
    /// </summary>
    const float _MIN_DRAG_DISTANCE_TO_SCROLL = 2.5f;
    /// <summary>
    /// Child indices on the button: icons at 0, view number at 2, label at 3.
    /// </summary>
    const int _TEXT_INDEX = 3;
    const int _ICONS_INDEX = 0;
    const int _VIEW_NUMBER_INDEX = 2;
    #endregion

    void Start()
    {
        m_transform = base.transform;
        // SetupIcons runs before SetupText adds the manager's IndexToAdd to m_level. So the icons
        // use the level within the page, and the label shows the offset level.
        SetupIcons();
        SetupText();

        m_scrollRect = GetComponentInParent<ScrollRect>();
        m_scrollSnap = m_scrollRect.GetComponent<HorizontalScrollSnap>();
    }

    void SetupIcons()
    {
        var icons = m_transform.GetChild(_ICONS_INDEX);

        // タイトルボタンは表示情報無し
        if (m_level == 0)
        {
            DisableAllIcons(icons);
            return;
        }

        ScoreData scoreData = GameData.Instance.GetScoreData(m_manager.PageNumber);
        int iconsCount = icons.childCount;

        for (int i = 0; i < iconsCount; i++)
        {
            // Each icon's child index doubles as a game mode. An uncleared mode gets its sprite
            // from m_itemIcons, which needs one entry per icon; cleared modes keep the prefab's
            // sprite.
            bool isClear = scoreData.IsCompleted((GameDefine.GameMode)i, (m_level - 1));
            if (!isClear)
            {
                icons.GetChild(i).GetComponent<Image>().sprite = m_itemIcons[i];
            }
        }
    }

    void SetupText()
    {
        var text = m_transform.GetChild(_TEXT_INDEX);

        // タイトルボタンの場合別の初期化
        if (m_level == 0)
        {
            text.GetComponent<Text>().text = GetText();
        }
        else
        {
            m_level += m_manager.IndexToAdd;
            text.GetComponent<Text>().text = CreateLevelText(m_level, m_messageType);
            SetupViewNumber(getViewNumberByLevel(m_level));

        }
    }

    void SetupViewNumber(int viewNumber)
    {
        var viewText = m_transform.GetChild(_VIEW_NUMBER_INDEX);
        viewText.GetComponent<Text>().text = viewNumber.ToString();
    }

    int getViewNumberByLevel(int level)
    {
        // Level 3 gives 4, level 12 gives 7, and level 21 or above gives 14.
        if (level <= 4)
        {
            return 4;
        }
        else if (level <= 20)
        {
            return 7;
        }
        else
        {
            return 14;
        }
    }

    public static string CreateLevelText(int level, MenuTextTable.MessageType messageType)
    {
        // The label is the menu message text with the level number appended.
        return Singleton<TableManager>.Instance.MenuTextTable.GetMessage((int)messageType) + level;
    }

    void DisableAllIcons(Transform icons)
    {
        int childCount = icons.childCount;
        for (int i = 0; i < childCount; i++)
        {
            icons.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void Setup(int levelIndex,RectTransform windowParent, LevelButtonManager manager)
    {
        m_level = levelIndex;
        m_windowParent = windowParent;
        m_manager = manager;

    }

    public void SetWindowParent(RectTransform windowParent)
    {
        m_windowParent = windowParent;
    }

    public void OnClick()
    {
        // スクロールなどで、クリック可能状態でない場合は戻る
        if(!m_canClick)
        {
            return;
        }

        // モード選択ウィンドウがすでにあったら処理しない
        GameObject selectModeWindow = GameObject.FindGameObjectWithTag("Window");
        if (selectModeWindow != null)
        {
            Debug.Log("Mode window already exists!");
            return;
        }

        // The stored level includes the page offset. The window is placed at sibling index 0, so
        // later siblings draw over it.
        GameData.Instance.LocalData.SelectedLevel = m_level;
        GameObject instantiated = Instantiate(m_windowPrefab);
        instantiated.transform.SetParent(m_windowParent, true);
        instantiated.transform.ResetLocal();
        instantiated.transform.SetSiblingIndex(0);
        Utility.OnButtonClick();
    }

    void ChangeScene()
    {
        GameSetuper.Setup(GameData.Instance.LocalData);
        Utility.ChangeScene(m_sceneIndexToLoad);
    }

    // ドラッグに使われている場合で有効にするため、別関数でオーバーライド
    public void OnBeginDrag(PointerEventData eventData)
    {
        // If the scroll snap is already dragging, m_isDragged stays false, so OnDrag and OnEndDrag
        // do nothing for this drag.
        if (m_scrollSnap.IsBeingDragged)
        {
            return;
        }
        m_isDragged = true;
        m_canClick = true;

        m_dragStartPosition = eventData.position;
        m_scrollRect.OnBeginDrag(eventData);
        m_scrollSnap.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(!m_isDragged)
        {
            return;
        }
        UpdateDragInfo(eventData);
        m_scrollRect.OnDrag(eventData);
        m_scrollSnap.OnDrag(eventData);
    }

    void UpdateDragInfo(PointerEventData eventData)
    {
        // This is the squared distance from where the drag began to the pointer, compared against
        // 2.5.
        m_dragDistance = Vector2.SqrMagnitude(eventData.position - m_dragStartPosition);
        m_canClick = (m_dragDistance < _MIN_DRAG_DISTANCE_TO_SCROLL);
        Debug.Log(m_dragDistance);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if(!m_isDragged)
        {
            return;
        }

        UpdateDragInfo(eventData);
        // A drag that ended within the threshold opens the window like a tap. The flags are then
        // reset before the scroll components receive the end event.
        if (m_canClick)
        {
            OnClick();
        }
        m_isDragged = false;
        m_canClick = true;

        m_scrollRect.OnEndDrag(eventData);
        m_scrollSnap.OnEndDrag(eventData);
    }

    public void OnScroll(PointerEventData data)
    {
    }
}
