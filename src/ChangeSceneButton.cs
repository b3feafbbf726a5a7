using UnityEngine;

/// <summary>
///     Generic script for buttons to change scenes (Menu, Home, etc)
/// </summary>
public class ChangeSceneButton : MonoBehaviour {
    [SerializeField]
    protected SceneTypes m_sceneToLoad;

    protected IFader m_fader;

    [SerializeField]
    protected bool m_isFindFaderFromParent = true;

    [SerializeField]
    protected float m_fadeDuration = Utility.BUTTON_FADE_DURATION;

    private void Start() {
        m_fader = FindFader();
    }

    /// <summary>
    ///     Called on button clicked
    /// </summary>
    public virtual void OnClick() {
        // The lookup is retried on click in case no fader existed at Start.
        if (m_fader == null) {
            m_fader = FindFader();

            if (m_fader == null) {
                Debug.Log("No Fader");
                return;
            }
        }

        if (m_fader.IsFading) {
            return;
        }

        // Activates fader for fading out
        m_fader.gameObject.SetActive(true);

        // Starts fade out
        m_fader.StartFade(ColorDefine.TRANSPARENT_BLACK, Color.black, m_fadeDuration, ChangeScene);

        // The sound plays after the fade is started, and only if the fade was not already running.
        PlaySE();
    }

    private IFader FindFader() {
        // Has issues if inside a prefab, could be listed in the fader and be messed with
        // Needs to be a root prefab, with its own root Canvas
        if (m_isFindFaderFromParent) {
            // Assumes a fixed hierarchy: the fader is the second child of the great-grandparent of
            // this button.
            return transform.parent.parent.parent.GetChild(1).GetComponent<IFader>();
        }
        
        m_fader = Utility.FindFader();

        // Falls back to the in-game UI's fader when no scene fader is found.
        if (m_fader == null) {
            InGameUI ui = Utility.FindInGameUI();

            if (ui == null) {
                return null;
            }

            m_fader = ui.Fader;
        }

        return m_fader;
    }

    /// <summary>
    ///     Plays a sound effect
    /// </summary>
    protected virtual void PlaySE() {
        Utility.OnButtonClick();
    }

    protected virtual void ChangeScene() {
        // Change to scene that button represents        
        Utility.ChangeScene(m_sceneToLoad);
    }
}
