/*
 * Plays the game-over sequence as a small state machine. It fades in from black, plays the
 * game-over voice, holds for m_waitDuration seconds, fades back to black, then reports IsEnd.
 * Update starts the fades and counts the wait, while the fader's callback OnTweenEnd moves the
 * state on when each fade finishes.
 */
using UnityEngine;

public class GameoverUI : MonoBehaviour {
    private enum States {
        Idle,
        FadeIn,
        Wait,
        FadeOut,
        End
    }

    [SerializeField]
    private UIFader m_fader;

    [SerializeField]
    private float m_fadeDuration = 1.0f;

    [SerializeField]
    private float m_waitDuration = 1.75f;

    private Timer m_timer;
    private States m_state;

    private void Start() {
        m_state = States.Idle;
        m_timer = new Timer(m_waitDuration); // Amount of time the icon lasts
    }

    public bool IsEnd {
        get {
            return m_state == States.End;
        }
    }

    /// <summary>
    /// Both fades share this callback, and the current state tells which one just finished.
    /// </summary>
    private void OnTweenEnd() {
        if (m_state == States.FadeIn) {
            SoundManager.Instance.PlayVoice(SoundManager.VoiceType.Gameover);

            m_state = States.Wait;
        } else if (m_state == States.FadeOut) {
            m_state = States.End;
        }
    }

    private void Update() {
        if (m_state == States.Idle) {
            // The state leaves Idle before the fade starts, so the fade is started only once.
            m_state = States.FadeIn;
            m_fader.StartFade(ColorDefine.BLACK, ColorDefine.TRANSPARENT_BLACK, m_fadeDuration, OnTweenEnd);
        } else if (m_state == States.Wait) {
            m_timer.Update(Time.deltaTime);

            if (m_timer.IsTimeUp) {
                m_state = States.FadeOut;
                m_fader.StartFade(ColorDefine.TRANSPARENT_BLACK, ColorDefine.BLACK, m_fadeDuration, OnTweenEnd);
            }
        }
    }
}
