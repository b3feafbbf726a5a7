/*
 * For first-time players only, waits for the screen fader to finish, then shows the tips window
 * and moves the tutorial button into it. Update checks the fader each frame while in the
 * Initialize state, then switches to Normal.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    #region private
    enum States
    {
        Initialize,
        Normal,
        Max,
    }
    #endregion

    // inspector
    #region serializeField
    [SerializeField]
    Transform m_firstTimeTipsWindowPrefab;
    [SerializeField]
    Transform m_windowSpawnTarget;
    [SerializeField]
    IFader m_fader;
    [SerializeField]
    RectTransform m_tutorialButton;
    #endregion

    // Local
    States m_state;
    Transform m_firstTimeWindow;

    // Use this for initialization
    void Start()
    {
        m_state = States.Normal;
        if (GameData.Instance.SystemData.IsFirstTime)
        {
            m_state = States.Initialize;
        }
    }

    void OnDestroy()
    {
        // Menu text loaded into the table manager is cleared when this menu is destroyed.
        Singleton<TableManager>.Instance.ClearMenuText();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_state == States.Initialize)
        {
            if (m_fader.IsFading)
            {
                return;
            }
            CreateWindow();
            // ファーストタイムウィンドウ内に、Tutorial用のボタンを移す
            m_tutorialButton.SetParent(m_firstTimeWindow);

            m_state = States.Normal;
        }
    }
    void CreateWindow()
    {
        m_firstTimeWindow = Instantiate(m_firstTimeTipsWindowPrefab);
        m_firstTimeWindow.SetParent(m_windowSpawnTarget, false);
        m_firstTimeWindow.ResetLocal();
        // The fader takes the window's sibling index. The window was added as the last child of
        // its parent.
        m_fader
            .transform.SetSiblingIndex(m_firstTimeWindow.GetSiblingIndex());
    }
    public IFader GetFader()
    {
        return m_fader;
    }
}
