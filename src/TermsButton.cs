/*
 * Hides the time config window, fades the screen to black with the main menu's fader, and loads
 * the terms scene when the fade ends.
 */
using UnityEngine;

public class TermsButton : MonoBehaviour {
    public GameObject UIMenu;
    IFader m_fader;
    // Use this for initialization
    void Start () {
        m_fader = GameObject.FindGameObjectWithTag("MenuUI").GetComponent<MainMenu>().GetFader();

        GameObject menuUIObject = GameObject.FindGameObjectWithTag("MenuUI");

        Component[] components = menuUIObject.GetComponents<Component>();
        Debug.Log(components.Length);

        // Each component that is not a MainMenu makes the cast throw, and only the exception
        // message is logged. The line after the loop sets the fader that is kept.
        foreach (Component component in components)
        {
            try
            {
                m_fader = ((MainMenu)component).GetFader();
                Debug.Log("Success");

            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);

            }
        }

        m_fader = menuUIObject.GetComponent<MainMenu>().GetFader();
    }

    public void OnClick()
    {
        GameObject.Find("TimeConfigWindow(Clone)").SetActive(false);
        m_fader.gameObject.SetActive(true);
        m_fader.StartFade(ColorDefine.TRANSPARENT_BLACK, Color.black, Utility.BUTTON_FADE_DURATION, ChangeScene);
    }

    public void ChangeScene()
    {
        Utility.ChangeScene(SceneTypes.Terms);
    }

    public void OnClose()
    {
        // Only hides the time config window; there is no fade or scene change.
        GameObject.Find("TimeConfigWindow(Clone)").SetActive(false);

    }
}
