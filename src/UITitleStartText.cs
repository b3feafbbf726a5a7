/*
 * Lets the title screen's start text change scene. Clicks are ignored until a timer as long as the
 * text's entry animation has run out, and while the fader is busy. After that, a click plays the
 * click sound and fades to black before loading m_nextScene.
 */
using UnityEngine;

public class UITitleStartText : MonoBehaviour {
    [SerializeField]
    private UIFader m_fader;

    private Timer m_timer;

    [SerializeField]
    private SceneTypes m_nextScene = SceneTypes.MainMenu;

    private void Start() {
        m_timer = new Timer(GetComponent<UITextEntryAnimation>().TotalDuration);
    }

    private void Update() {
        m_timer.Update(Time.deltaTime);
    }

    public void OnClick() {
        if (!m_timer.IsTimeUp || m_fader.IsFading) {
            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SEType.SE_CLICK);

        m_fader.gameObject.SetActive(true);

        m_fader.StartFade(ColorDefine.TRANSPARENT_BLACK, ColorDefine.BLACK, Utility.BUTTON_FADE_DURATION, ChangeScene);
    }

    private void ChangeScene() {
        Utility.ChangeScene(m_nextScene);
    }
}
