/*
 * Holds a first-time flag and a game version and reads or writes them as binary in a fixed order:
 * magic ID, format version, flag, game version. Load rejects data whose ID differs or whose
 * version is below 1.
 */
using UnityEngine;
using System;
using System.IO;

[Serializable]
public class SystemData
{
	static readonly int MagicID = FileIOManagerBase.ToMagicID('S', 'a', 'v', 'e');

	public const int _VERSION = 1;
	public const int _VERSION_1 = 1;

	int m_fileVersion;
	bool m_isFirstTime;
	int m_gameVersion;

	public SystemData(string path)
	{
		Path = path;

		Clear();
	}

	public string Path { get; private set; }

	public bool IsFirstTime
	{
		get { return m_isFirstTime; }
	}

	public void Clear()
	{
		m_isFirstTime = true;
		m_gameVersion = 0;
	}

	public void DisableFirstTimeFlag()
	{
		m_isFirstTime = false;
	}

	public void Load(BinaryReader reader)
	{
		// Resetting first means that if a check throws, the defaults remain: first time true and
		// game version 0.
		Clear();

		// セーブデータから読み込み.
		int id = reader.ReadInt32();

		if (id != MagicID)
		{
			throw new Exception("Read File Id Error");
		}

		m_fileVersion = reader.ReadInt32();
		if (m_fileVersion < _VERSION_1)
		{
			throw new Exception("Read File Version Error");
		}

		m_isFirstTime = reader.ReadBoolean();

		m_gameVersion = reader.ReadInt32();
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(MagicID);
		// Always writes the current format version, not the one read by Load.
		writer.Write(_VERSION);
       
		writer.Write(m_isFirstTime);
		writer.Write(m_gameVersion);
	}
}
