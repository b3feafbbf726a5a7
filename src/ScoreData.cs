/*
 * Stores one page of per-level results: a score and two cleared flags for each of
 * LEVEL_COUNT_PER_PAGE levels, read and written as a binary file. Save writes a magic ID and the
 * version, then each level's Int32 score and its two booleans in turn. Load clears the data and
 * reads the same layout back, throwing when the ID does not match or the version is below 1.
 * Queries and setters take a 0-based slot on the page and ignore slots that are out of range.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class ScoreData
{
    public const int _VERSION = 1;
    public const int _VERSION_1 = 1;
    private const string _SCORE_KEY = "Score";
    public const int _DEFAULT_SCORE = 0;
    public const int _LEVEL_INDEX = 1;

    private static readonly int MagicID = FileIOManagerBase.ToMagicID('S', 'a', 'v', 'e');

    private int m_fileVersion;

    private int[] m_scores = new int[GameDefine.LEVEL_COUNT_PER_PAGE];
    private bool[] m_hasClearedNormal = new bool[GameDefine.LEVEL_COUNT_PER_PAGE];
    private bool[] m_hasClearedExtra = new bool[GameDefine.LEVEL_COUNT_PER_PAGE];

    public enum Types
    {
        Normal = 0,
        Editor
    }

    public ScoreData(Types type, string path)
    {
        Path = path;

        Clear();
    }

    public string Path { get; private set; }

    public static int GetFileIndexFromLevel(int level)
    {
        // Levels 1 to 8 give page 0 and levels 9 to 16 give page 1. The result is clamped to the
        // range 0 to LevelPageCount.
        return Mathf.Clamp(Mathf.FloorToInt((float)(level - 1) / GameDefine.LEVEL_COUNT_PER_PAGE), 0, SingletonMonoBehaviour<GameData>.Instance.LevelPageCount);
    }

    public static int GetScoreIndex(int selectedLevel, int fileIndex)
    {
        // Turns a 1-based level into its slot on a page: level 10 on page 1 gives 10 - 8 - 1 = 1.
        return selectedLevel - (GameDefine.LEVEL_COUNT_PER_PAGE * fileIndex) - 1;
    }

    public void Clear()
    {
        for (int i = m_scores.Length, j = 0; j < i; ++j)
        {
            m_scores[j] = _DEFAULT_SCORE;
            m_hasClearedNormal[j] = false;
            m_hasClearedExtra[j] = false;
        }
    }

    public void Load(BinaryReader reader)
    {
        Clear();

        int id = reader.ReadInt32();
        if (id != MagicID)
        {
            throw new System.Exception("Read File Id Error");
        }

        m_fileVersion = reader.ReadInt32();
        if (m_fileVersion < _VERSION_1)
        {
            throw new System.Exception("Read File Version Error");
        }

        // The file has no per-field tags, so the field order here must match Save exactly.
        for (int i = m_scores.Length, j = 0; j < i; ++j)
        {
            m_scores[j] = reader.ReadInt32();
            m_hasClearedNormal[j] = reader.ReadBoolean();
            m_hasClearedExtra[j] = reader.ReadBoolean();
        }
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(MagicID);
        writer.Write(_VERSION_1);

        for (int i = m_scores.Length, j = 0; j < i; ++j)
        {
            writer.Write(m_scores[j]);
            writer.Write(m_hasClearedNormal[j]);
            writer.Write(m_hasClearedExtra[j]);
        }
    }

    public int GetScore(int index)
    {
        if (IsInvalidIndex(index))
        {
            return -1;
        }

        return m_scores[index];
    }

    private bool IsInvalidIndex(int index)
    {
        return index < 0 || index >= m_scores.Length;
    }

    public bool IsCompleted(GameDefine.GameMode mode, int index)
    {
        if (IsInvalidIndex(index))
        {
            return false;
        }

        if (mode == GameDefine.GameMode.Tutorial)
        {
            return false;
        }

        if (mode == GameDefine.GameMode.Normal)
        {
            return m_hasClearedNormal[index];
        }

        if (mode == GameDefine.GameMode.Time)
        {
            // Time mode has no flag of its own; any score above 0 counts as a clear.
            return IsCompletedTime(index);
        }

        if (mode == GameDefine.GameMode.Reverse)
        {
            return m_hasClearedExtra[index];
        }

        return false;
    }

    public bool IsCompletedTime(int index)
    {
        return GetScore(index) > _DEFAULT_SCORE;
    }

    public void SetComplete(GameDefine.GameMode mode, int index, bool isComplete = true)
    {
        if (IsInvalidIndex(index))
        {
            return;
        }

        // Only Normal and Reverse have flags, so other modes, Time included, change nothing.
        if (mode == GameDefine.GameMode.Normal)
        {
            m_hasClearedNormal[index] = isComplete;
        }
        else if (mode == GameDefine.GameMode.Reverse)
        {
            m_hasClearedExtra[index] = isComplete;
        }
    }

    public void UpdateScore(int index, int score, bool isSave = true)
    {
        // index is the 0-based slot within this page; out-of-range values are dropped.
        if (IsInvalidIndex(index))
        {
            return;
        }

        // The score is stored only in memory; writing it to the file needs a separate Save call.
        m_scores[index] = score;
    }
}
