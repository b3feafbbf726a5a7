/*
 * Holds the game's save data and the per-round level settings on one object that is kept across
 * scene loads. Start gathers the LevelData, LocalData and FileIOManager components from the same
 * object. It then builds one SystemData and one ScoreData per level page, each with a file path
 * under the save folder in the persistent data path, creates that folder and loads whichever files
 * exist. Load and Save go through the file manager, while ResetData only clears the data held in
 * memory.
 */
using System;
using UnityEngine;

public class GameData : SingletonMonoBehaviour<GameData>
{
    [SerializeField]
    private string m_directoryName = "Save";

    [SerializeField]
    private string m_scoreFileName = "score";

    [SerializeField]
    private string m_systemFileName = "system";

    [SerializeField]
    private int m_levelPageCount = 1;
    private FileIOManager m_fileManager;

    private System.Collections.Generic.List<ScoreData> m_scoreDataList;
    private SystemData m_systemData;

    public LevelData LevelData { get; private set; }
    public LocalData LocalData { get; private set; }

    public int LevelPageCount
    {
        get
        {
            return m_levelPageCount;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // FindObjectsOfType counts this object too, so more than one means another instance is
        // already alive and this copy destroys itself.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
            return;
        }
    }

    private void Start()
    {
        LevelData = GetComponent<LevelData>();
        LocalData = GetComponent<LocalData>();
        m_fileManager = GetComponent<FileIOManager>();

        m_systemData = new SystemData(ToFilePath(m_systemFileName));

        m_scoreDataList = new System.Collections.Generic.List<ScoreData>();
        for (int i = 0; i < LevelPageCount; ++i)
        {
            // Page i gets the file name with i appended, e.g. "score0" and "score1" for two pages,
            // and the page number is cast to ScoreData.Types.
            m_scoreDataList.Add(new ScoreData((ScoreData.Types)i, ToFilePath(m_scoreFileName + i)));
        }

        var dirPath = ToDirPath();
        Debug.Log(dirPath);
        m_fileManager.CreateDirectory(dirPath);

        Load();
    }

    private string ToFilePath(string fileName)
    {
        return FilePathUtil.Combine(ToDirPath(), fileName);
    }

    private string ToDirPath()
    {
        return FilePathUtil.Combine(FileIOManagerBase.SdkPersistentDataPath, m_directoryName + "/");
    }

    public Point GetCurrentMazeSize()
    {
        // CurrentRound is used as a direct index into the level lists, so it must lie below their
        // counts.
        return LevelData.MapSizes[LocalData.CurrentRound];
    }

    public int GetCurrentSpawnRate()
    {
        return LevelData.ItemSpawnRate[LocalData.CurrentRound];
    }
    
    public int GetCurrentLocatorRemoveRate()
    {
        return LevelData.LocatorRemoveRate[LocalData.CurrentRound];
    }

    public ScoreData GetScoreData(int index)
    {
        if (index < 0 || index >= m_scoreDataList.Count)
        {
            return null;
        }
        return m_scoreDataList[index];
    }

    public SystemData SystemData
    {
        get
        {
            return m_systemData;
        }
    }

    // Is playing the last round of the game.
    public bool IsEndGame
    {
        get
        {
            // True once CurrentRound reaches RoundCount, which is the number of MapSizes entries.
            return LocalData.CurrentRound >= LevelData.RoundCount;
        }
    }

    public void Load()
    {
        LoadSystemData();
        LoadAllScoreData();
    }

    public void LoadSystemData()
    {
        if (m_fileManager.Exists(m_systemData.Path))
        {
            m_fileManager.ReadBinaryDecode(m_systemData.Path, m_systemData.Load);
        }
    }

    public void LoadAllScoreData()
    {
        for (int page = 0; page < LevelPageCount; ++page)
        {
            LoadScoreData(page);
        }
    }

    public bool LoadScoreData(int index)
    {
        // Unlike GetScoreData there is no range check here, so index must be a valid page. When
        // the file is missing the page is cleared and false is returned.
        var data = m_scoreDataList[index];
        if (m_fileManager.Exists(data.Path))
        {
            return m_fileManager.ReadBinaryDecode(data.Path, data.Load);
        }

        data.Clear();
        return false;
    }

    public void Save()
    {
        SaveSystemData();
        SaveAllScoreData();
    }

    public void SaveSystemData()
    {
        m_fileManager.WriteBinaryEncode(m_systemData.Path, m_systemData.Save);
    }

    public void SaveAllScoreData()
    {
        for (int page = 0; page < LevelPageCount; ++page)
        {
            SaveScoreData(page);
        }
    }

    public bool SaveScoreData(int index)
    {
        return SaveScoreData(m_scoreDataList[index]);
    }

    public bool SaveScoreDataByLevel(int level)
    {
        // Maps a 1-based level to its page, e.g. level 9 with 8 levels per page gives page 1.
        return SaveScoreData(ScoreData.GetFileIndexFromLevel(level));
    }

    public bool SaveScoreData(ScoreData data)
    {
        return m_fileManager.WriteBinaryEncode(data.Path, data.Save);
    }

    public void ResetData()
    {
        m_systemData.Clear();

        for (int count = m_scoreDataList.Count, i = 0; i < count; ++i)
        {
            m_scoreDataList[i].Clear();
        }
    }
}
