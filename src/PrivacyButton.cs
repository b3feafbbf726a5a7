/*
 * Closes the time config window, fades the screen to black, then loads the privacy scene. Start
 * takes the fader from the MainMenu on the object tagged MenuUI.
 */
using UnityEngine;

public class PrivacyButton : MonoBehaviour
{
    public GameObject UIMenu;
    IFader m_fader;
    // Use this for initialization
    void Start()
    {
        
        m_fader =  GameObject.FindGameObjectWithTag("MenuUI").GetComponent<MainMenu>().GetFader();

        GameObject menuUIObject = GameObject.FindGameObjectWithTag("MenuUI");

        Component[] components = menuUIObject.GetComponents<Component>();
        Debug.Log(components.Length);
     
        // Casting any component that is not a MainMenu throws, and the exception message is
        // logged. The fader that is kept is the one assigned after the loop.
        foreach(Component component in components)
        {              
            try
            {
                m_fader = ((MainMenu)component).GetFader();
                Debug.Log("Success");
                
            }
            catch(System.Exception e)
            {
                Debug.Log(e.Message);

            }
        }

        m_fader = menuUIObject.GetComponent<MainMenu>().GetFader();
    }
    public void OnClick()
    {

        // Finds the window by the name Unity gives an instantiated prefab copy. The fade's end
        // callback loads the scene.
        GameObject.Find("TimeConfigWindow(Clone)").SetActive(false);
        m_fader.gameObject.SetActive(true);
        m_fader.StartFade(ColorDefine.TRANSPARENT_BLACK, Color.black, Utility.BUTTON_FADE_DURATION, ChangeScene);
    }

    public void ChangeScene()
    {
        Utility.ChangeScene(SceneTypes.Privacy);
    }

    public void OnClose() {
        GameObject.Find("TimeConfigWindow(Clone)").SetActive(false);
        
    }

}
