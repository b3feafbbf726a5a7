/*
 * Keeps the settings and progress of the current session, such as language, round, selected level
 * and game mode, as public fields that other code reads and writes. Start takes the language from
 * the device, turns object recording off outside the editor and loads a TableManager.
 */
using UnityEngine;

public class LocalData : MonoBehaviour
{
    private TableManager m_tableManager;

    // 共通

    public float ViewDuration = GameDefine.VIEW_DURATION;
    public float ConfigViewDuration = GameDefine.VIEW_DURATION;

    public GameDefine.Languages Language;
    public int CurrentRound;
    public int SelectedLevel;
    public int BonusPoints;
    public bool IsAutoMode;
    public bool IsSkipTurnEnabled = true;
    public bool IsSkipAllEnabled = false;
    public bool IsGameOver;
    public bool IsBenchmarkMode;
    public bool IsDebugMode;
    public MapObjectRecordMode ObjectRecordMode;
    public GameDefine.GameMode GameMode;
    public bool IsExhibitionMode;

    public bool IsTutorial
    {
        get
        {
            // The tutorial is level 0, so a session just after Reset counts as the tutorial.
            return SelectedLevel == GameDefine.TUTORIAL_LEVEL;
        }
    }

    public bool IsRecordObject
    {
        get { return ObjectRecordMode == MapObjectRecordMode.Record; }
    }

    public bool IsPlaybackObject
    {
        get { return ObjectRecordMode == MapObjectRecordMode.Playback; }
    }

    public bool IsNormalMode
    {
        get { return GameMode == GameDefine.GameMode.Normal; }
    }

    public bool IsReverseMode
    {
        get { return GameMode == GameDefine.GameMode.Reverse; }
    }

    public bool IsTimeTrial
    {
        get { return GameMode == GameDefine.GameMode.Time; }
    }

    public enum MapObjectRecordMode
    {
        None,
        Record,
        Playback
    }

    // Use this for initialization
    private void Start()
    {
        Language = Utility.GetDeviceLanguage();

        // Only Record is switched off in builds; Playback mode stays as set.
        if (!Application.isEditor &&IsRecordObject)
        {
            ObjectRecordMode = MapObjectRecordMode.None;
        }

        m_tableManager = new TableManager();
        m_tableManager.Load();
    }

    /// <summary>
    /// Language, GameMode, ObjectRecordMode, ConfigViewDuration and the flags not set here keep
    /// their values through a reset.
    /// </summary>
    public void Reset()
    {
        CurrentRound = 0;
        SelectedLevel = 0;
        BonusPoints = 0;
        ViewDuration = GameDefine.VIEW_DURATION;
        IsAutoMode = false;
        IsSkipTurnEnabled = true;
        IsSkipAllEnabled = false;
    }
}
