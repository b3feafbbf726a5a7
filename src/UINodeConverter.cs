/*
 * Exports the edited grid as a map: checks it for errors, converts the nodes to a table of
 * strings, writes that table as a CSV file in the editor, builds the map from it and refreshes the
 * used-tile text. ConvertNodes writes a new file under the default name, while UpdateLoadedFile
 * writes a timestamped file named after the loaded one. m_isOverWrite is the shared state that
 * selects the path, and m_fileName is switched for one export and then restored.
 */
using System;
using System.IO;
using Game.Map.Editor;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UINodeConverter : UIEditorMapGenerator
{
	[SerializeField]
	private UINodeManager m_nodeManager;

	[SerializeField]
	private UIMessageWindow	m_messageWindow;

	[SerializeField]
	private string	m_path = string.Empty;

	[SerializeField]
	private string	m_fileName = "Maze";

	[SerializeField]
	private string	m_fileExtension = ".csv";

	[SerializeField]
	private UIUsedTileText	m_tileText;

    private bool	m_isOverWrite;

	public string	FileName{ get{ return m_fileName; } }
	public string	DefaultFileName{ get; private set; }

	private void Start()
	{
		DefaultFileName = m_fileName;
	}

	public void ConvertNodes()
	{
		Debug.Log("Start Convert");
		m_isOverWrite = false;
		_ConvertNodes();
	}
	private void _ConvertNodes()
	{
		#region _ConvertNodes
		using(UIEditorErrorChecker checker = new UIEditorErrorChecker(m_nodeManager))
		{
			string message;
			bool isError = checker.CheckAllErrors(out message);
			// Any error shows the collected message and stops the export, so nothing is written or
			// generated.
			if(isError)
			{
				ShowMessage(message);
				return;
			}
		}
		#endregion
		string[,] data = m_nodeManager.ConvertToData();
		if(m_isOverWrite)
		{
			CreateOutput(data);
            m_isOverWrite = false;
        }
        CreateOutput(data);
		GenerateMap(data);
		m_tileText.SetUsedTileText(m_nodeManager);
	}

	public void ShowMessage( string message)
	{
		m_messageWindow.ShowMessage(message);
	}

	public void UpdateLoadedFile(string fileName)
	{
		Debug.Log("Start Update");
		m_isOverWrite	= true;
		m_fileName		= fileName;
		_ConvertNodes();
		m_fileName		= DefaultFileName;
	}

	private void CreateOutput(string[,] data)
	{
		// Files are written only when running in the editor; on other platforms the data is still
		// used to generate the map.
		if(Application.isEditor)
		{
			Save(data);
			return;
		}

		if(Application.isMobilePlatform)
		{
			return;
		}
	}

	private void Save(string[,] data)
	{
		CSVWriter writer = new CSVWriter(CreateSaveFileName());

		int rowCount = data.GetLength(0);
		int columnCount = data.GetLength(1);
		for(int row = 0; row < rowCount; ++row)
		{
			for(int column = 0; column < columnCount; ++column)
			{
				writer.AddData(data[row, column], false);
			}
			// Each row ends with an empty entry whose flag is true, after entries flagged false
			// for every cell.
			writer.AddData(string.Empty, true);
		}
		writer.Save();
		Debug.Log("Finished Saving!!");
		
	}

	private string CreateSaveFileName()
	{
		string path = string.Empty;
		if(m_isOverWrite)
		{
			Debug.Log("Current Path = " + Directory.GetCurrentDirectory());
			// Loaded files get the configured folder, the file name, an underscore and a
			// day-month-year_hourminute stamp, so an update writes a new dated file beside the
			// loaded one.
			path = m_path + m_fileName + "_" + CreateDateString() + m_fileExtension;
			Debug.Log("save path = " + path);
			return path;
		}
		else//Save NEW File
		{
			Debug.Log("Current Path = " + Directory.GetCurrentDirectory());
			// New maps go under the project's Resources tables folder with the fixed .csv
			// extension rather than m_fileExtension.
			path = Directory.GetCurrentDirectory() + "/Assets/Resources/Tables/Map/" + m_fileName + ".csv";
			Debug.Log("save path = " + path);
			return path;
		}
	}

	/// <summary>
	/// Fields are zero-padded, so 1 Nov ("0111...") and 11 Jan ("1101...") give different names.
	/// </summary>
	private string CreateDateString()
	{
		DateTime now = DateTime.Now;

		return now.Day.ToString("00") + now.Month.ToString("00") + now.Year.ToString() + "_" + now.Hour.ToString("00") + now.Minute.ToString("00");
	}
}
