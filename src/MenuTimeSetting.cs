/*
 * Lets the player pick the view duration from a fixed list by stepping an arrow along a bar, and
 * commits the choice on OK. Start builds one arrow stop per entry, selects the saved duration and
 * shows it. Each step moves the arrow and updates the label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuTimeSetting : MonoBehaviour
{
    #region serializeField
    [SerializeField]
    List<int> m_durationList;
    [SerializeField]
    RectTransform m_bar;
    [SerializeField]
    Text m_timeText;
    [SerializeField]
    RectTransform m_arrow;
    [SerializeField]
    string m_noLimitText = string.Empty;
    #endregion

    // Local
    List<float> m_points;
    ListPosition m_listPos;
    int oldTime;

    void Start()
    {
        m_listPos = new ListPosition();
        m_listPos.Count = m_durationList.Count;

        SetupPoints();
        FindCurrentIndex();
        OnChangeTime();
    }

    int CurrentDuration
    {
        get { return m_durationList[m_listPos.Index]; }
    }

    void SetupPoints()
    {
        m_points = new List<float>();

        int durationCount = m_listPos.Count;
        float barWidth = m_bar.rect.width;
        // Stops are spread evenly from the bar's left edge, which assumes a centred pivot. For
        // example, width 400 at x 0 with 5 entries gives -200, -100, 0, 100, 200.
        float startPosition = m_bar.localPosition.x - (barWidth / 2);
        float divideWidth = barWidth / (durationCount - 1);

        for(int i = 0;i < durationCount;i++)
        {
            m_points.Add(startPosition + (divideWidth * i));
        }
    }

    void FindCurrentIndex()
    {
        int currentTime = (int)GameData.Instance.LocalData.ConfigViewDuration;
        int durationCount = m_durationList.Count;

        // If no entry matches the saved duration, the list position stays as it was created and
        // oldTime stays 0.
        for (int i = 0;i < durationCount; i++)
        {
            if (m_durationList[i] == currentTime)
            {
                m_listPos.Select(i);
                oldTime = currentTime;
                return;
            }
        }
    }

    void SetArrowPositionFromIndex()
    {
        Vector3 arrowPos = m_arrow.localPosition;
        arrowPos.x = m_points[m_listPos.Index];
        m_arrow.localPosition = arrowPos;
    }
    void SetTimeText()
    {
        int time = CurrentDuration;
        // A duration of -1 means no limit.
        if (CurrentDuration == -1)
        {
            m_timeText.text = m_noLimitText;
        }
        else
        {
            m_timeText.text = time.ToString();
        }
    }

    public void OnNext()
    {
        m_listPos.Next();
        OnChangeTime();
    }

    public void OnBack()
    {
        m_listPos.Back();
        OnChangeTime();
    }

    void OnChangeTime()
    {
        SetArrowPositionFromIndex();
        SetTimeText();
    }

    public void OnSelectOk()
    {
        // The analytics event fires only when the value differs from the one last loaded or
        // committed. The config is written either way.
        if (oldTime != CurrentDuration)
        {
            LocalyticsUnity.Localytics.TagEvent("TimeSetting " + CurrentDuration, null, 0);
            oldTime = CurrentDuration;
        }
        GameData.Instance.LocalData.ConfigViewDuration = CurrentDuration;
    }
}
