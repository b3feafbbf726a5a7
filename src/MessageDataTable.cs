/*
 * Loads the MessageTable CSV into one MessageData per row, taking column 0 as the text, and looks
 * messages up either by row index or by MessageType.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageDataTable
{
	/// <summary>
	/// Enum order matches row order; for example, GetMessage(MessageType.Yes) reads row 9.
	/// </summary>
	public enum MessageType
	{
		LookUp,
		Turns,
		WaitAnswer,
		WaitAnswer2,
		Gameover,
		Casual,
		Hardcore,
		LevelCompleted,
		Score,
		Yes,
		No,
		LoadMessage,
		WatchAgain,
		ToMenu,
		StartAnswer,
		TimeTrialDescription,
		RemainingSeconds,
		Close,
		TapToPause,
		SIMPLE,
		Max,
	}

	public const string _FILE_NAME = "MessageTable";
    
	List<MessageData> m_data;

	public MessageDataTable()
	{
		m_data = new List<MessageData>();
	}

	public int Count
	{
		get { return m_data.Count; }
	}

	public string GetMessage(MessageType type)
	{
		// Casts the enum to its row index, so this throws if the file has fewer rows than that
		// value needs.
		return m_data[(int)type].Message;
	}

	public string GetMessage(int index)
	{
		return m_data[index].Message;
	}

	public MessageData GetData(int index)
	{
		return m_data[index];
	}

	public void Load(string path)
	{
		CSVReader csvReader = new CSVReader("//", false);

		csvReader.Load(path + _FILE_NAME);

		// Clearing first makes a repeat Load replace the old rows rather than append to them.
		m_data.Clear();

		int dataRows = csvReader.RowCount;
		for (int row = 0; row < dataRows; row++)
		{
			MessageData newData = new MessageData();

			// 0列目が文章.
			string message = csvReader.GetString(row, 0);
			newData.Setup(message);

			m_data.Add(newData);
		}

		csvReader.Clear();
		csvReader = null;
	}

	public void Clear()
	{
		m_data.Clear();
	}
}
