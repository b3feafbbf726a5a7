/*
 * Fills each child panel of this object with an instantiated level-select button when the scene
 * starts. The buttons are numbered from 1 to the panel count, and each gets the window parent and
 * this manager. SetupReference injects the fader and window parent, so it has to run before Start
 * for the buttons to receive them.
 */
using UnityEngine;

public class LevelButtonManager : MonoBehaviour
{
    [System.Serializable]
    public class ReferenceData
    {
        public UIFader Fader;
        public RectTransform WindowParent;
    }

    [SerializeField]
    LevelSelectButton m_buttonPrefab;

    [SerializeField]
    public UIFader Fader;

    [SerializeField]
    RectTransform m_windowParent;

    [SerializeField]
    int m_pageNumber;

    // Use this for initialization
    void Start()
    {
        var myTransform = transform;

        int panelCount = myTransform.childCount;
        for( int index = 0; index < panelCount; ++index )  //Each level panel
        {
            Transform panel = myTransform.GetChild(index);

            LevelSelectButton button = GameObject.Instantiate( m_buttonPrefab );
            button.transform.SetParent( panel );
            button.transform.ResetLocal();
            // Level numbers are one-based and local to this page; the page offset comes from
            // IndexToAdd.
            button.Setup( index + 1, m_windowParent, this );
        }
    }

    public void SetupReference( ReferenceData data ) 
    { 
        Fader = data.Fader;
        m_windowParent = data.WindowParent;
    }

    public int PageNumber { get { return m_pageNumber;} set{ m_pageNumber = value; } }

    /// <summary>
    /// Offset of this page's first level: page 2 with 6 panels gives 12. The new buttons are
    /// parented to the panels, so childCount stays the panel count.
    /// </summary>
    public int IndexToAdd { get { return m_pageNumber * transform.childCount; } }
}
