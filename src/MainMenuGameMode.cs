/*
 * A scene-change button for one game mode. Its sound step stops the music with a fade and plays a
 * random start voice for the current page's character. Its scene change records the mode before
 * the game is set up and the scene loads.
 */
using UnityEngine;

public class MainMenuGameMode : ChangeSceneButton
{
    [SerializeField]
    GameDefine.GameMode m_mode;
    [SerializeField]
    int m_startVoiceTypeCount = 3;

	// Use this for initialization
	void Start ()
    {
        m_fader = Utility.FindUIFader();
	}

    protected override void PlaySE()
    {
        SoundManager.Instance.StopBGM(GameDefine.FADE_DURATION);
        PlayStartVoice();
    }

    void PlayStartVoice()
    {
        var start = GetStartVoice();
        // The upper bound is exclusive, so a count of 3 picks an offset of 0 to 2 past the base
        // voice.
        int randomNumber = Random.Range(0, m_startVoiceTypeCount);
        SoundManager.Instance.PlayVoice(start + randomNumber);
    }
    SoundManager.VoiceType GetStartVoice()
    {
        // Page 0 maps to character index 1. Indices with no mapping fall back to the first voice
        // set.
        int characterIndex = GameObject.FindObjectOfType<LevelButtonRoot>().CurrentPage + 1;
        switch (characterIndex)
        {
            case (int)GameDefine.CharacterIndex.Female0:
                return SoundManager.VoiceType.StartGame0_0;
            case (int)GameDefine.CharacterIndex.Male0:
                return SoundManager.VoiceType.StartGame1_0;
            default:
                return SoundManager.VoiceType.StartGame0_0;
        }
    }

    protected override void ChangeScene()
    {
        GameData.Instance.LocalData.GameMode = m_mode;
        GameSetuper.Setup(GameData.Instance.LocalData);
        base.ChangeScene();
    }
}
