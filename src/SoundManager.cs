using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the BGM, sound effects and voices through AudioSources on this object.
/// Clips load from Resources; a clip that is not there plays nothing and reports not playing.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    /// <summary>
    /// ViewingState steps from Play0 by adding to it, so Play0 to Play2 stay in a row.
    /// </summary>
    public enum BGMType
    {
        Play0,
        Play1,
        Play2,
    }

    /// <summary>
    /// Max means "no sound" (FadingState) and counts the types.
    /// </summary>
    public enum SEType
    {
        SE_CLICK,
        SE_CANCEL,
        SE_COMPLETE,
        SE_End_View,
        SE_End_All_View,
        SE_FILL,
        SE_RECOVER,
        Max
    }

    /// <summary>
    /// The order is counted on: ViewingState adds to Countdown_1, AnswerState subtracts from
    /// Count_3, AnswerMenu removes Forward to Treasure, MainMenuGameMode adds 0 to 2 to
    /// StartGame0_0/1_0.
    /// </summary>
    public enum VoiceType
    {
        Countdown_1,
        Countdown_2,
        Countdown_3,
        Countdown_4,
        Countdown_5,
        Countdown_10,
        Countdown_30,
        Count_1,
        Count_2,
        Count_3,
        Forward,
        TurnRight,
        TurnLeft,
        Goal,
        AnswerStart,
        IsItCorrect,
        Treasure,
        EndAll,
        Gameover,
        StartGame0_0,
        StartGame0_1,
        StartGame0_2,
        StartGame1_0,
        StartGame1_1,
        StartGame1_2,
        Max
    }

    private AudioSource m_bgmSource;
    private Tweener<float> m_bgmVolumeTweener = new Tweener<float>(Mathf.Lerp);

    private AudioSource[] m_seSources;

    private Dictionary<VoiceType, AudioSource> m_voiceSources = new Dictionary<VoiceType, AudioSource>();

    private void Awake()
    {
        // Made in the boot scene and kept across scenes, like GameData.
        DontDestroyOnLoad(gameObject);

        m_bgmSource = gameObject.AddComponent<AudioSource>();

        m_seSources = new AudioSource[(int)SEType.Max];
        for (int i = 0; i < m_seSources.Length; ++i)
        {
            m_seSources[i] = gameObject.AddComponent<AudioSource>();
            m_seSources[i].clip = Resources.Load<AudioClip>(PathDefine.SOUND_SE + ((SEType)i).ToString());
        }
    }

    private void Update()
    {
        if (m_bgmVolumeTweener.IsActive)
        {
            m_bgmVolumeTweener.Update(Time.deltaTime);
            m_bgmSource.volume = m_bgmVolumeTweener.CurrentValue;
        }
    }

    #region BGM

    /// <summary>
    /// Starts the BGM from silence, fading in over fadeDuration seconds.
    /// </summary>
    public void PlayBGM(BGMType type, float fadeDuration, bool isLoop)
    {
        m_bgmSource.Stop();
        m_bgmSource.clip = Resources.Load<AudioClip>(PathDefine.SOUND + type.ToString());
        m_bgmSource.loop = isLoop;
        m_bgmSource.volume = 0f;
        if (m_bgmSource.clip != null)
        {
            m_bgmSource.Play();
        }

        m_bgmVolumeTweener.Start(0f, 1f, fadeDuration);
    }

    /// <summary>
    /// Fades the BGM out over fadeDuration seconds, then stops it.
    /// </summary>
    public void StopBGM(float fadeDuration)
    {
        m_bgmVolumeTweener.Start(m_bgmSource.volume, 0f, fadeDuration, m_bgmSource.Stop);
    }

    #endregion BGM

    #region SE

    public void PlaySE(SEType type, bool isLoop = false)
    {
        var source = m_seSources[(int)type];
        source.loop = isLoop;
        if (source.clip != null)
        {
            source.Play();
        }
    }

    public bool IsPlayingSE(SEType type)
    {
        return m_seSources[(int)type].isPlaying;
    }

    public void StopSE(SEType type)
    {
        m_seSources[(int)type].Stop();
    }

    #endregion SE

    #region Voice

    /// <summary>
    /// Loads the voice in the current language (Utility.GetVoicePath) and plays it on its own source.
    /// </summary>
    public void PlayVoice(VoiceType type)
    {
        AudioSource source;
        if (!m_voiceSources.TryGetValue(type, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            m_voiceSources.Add(type, source);
        }

        source.clip = Resources.Load<AudioClip>(Utility.GetVoicePath() + type.ToString());
        if (source.clip != null)
        {
            source.Play();
        }
    }

    public bool IsPlayingVoice(VoiceType type)
    {
        AudioSource source;
        return m_voiceSources.TryGetValue(type, out source) && source.isPlaying;
    }

    public void StopVoice(VoiceType type)
    {
        AudioSource source;
        if (m_voiceSources.TryGetValue(type, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Drops the voice's source and clip.
    /// </summary>
    public void RemoveVoice(VoiceType type)
    {
        AudioSource source;
        if (!m_voiceSources.TryGetValue(type, out source))
        {
            return;
        }

        source.Stop();
        Destroy(source);
        m_voiceSources.Remove(type);
    }

    #endregion Voice
}
