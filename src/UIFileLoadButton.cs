/*
 * Loads the selected map file into the editor in two stages. OnClick clears the nodes, reads the
 * CSV only to fill the width and height fields, and arms a frame counter. On the fourth Update
 * after that, the file is read again and the nodes are filled. The 3D map is then regenerated from
 * the node data and the used-tile text is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFileLoadButton : UIEditorMapGenerator
{
	const int _START_FRAME_COUNT = 4;

	[SerializeField]
	private UIFileListContent	m_fileContentHolder;
	[SerializeField]
	private UINodeManager		m_nodeManager;
	[SerializeField]
	private InputField			m_widthInputField;
	[SerializeField]
	private InputField			m_heightInputField;
	[SerializeField]
	private Text				m_fileNameText;
	[SerializeField]
	private UIUsedTileText		m_tileText;

	int		m_frameCount;
	bool	m_isWaitLoad;

	void Update()
	{
		if ( m_isWaitLoad )
		{
			m_frameCount++;
			// The counter starts at 0, so this fires on the fourth Update. Load clears
			// m_isWaitLoad, so it runs only once per click.
			if ( m_frameCount >= _START_FRAME_COUNT )
			{
				Load();
				GenerateMap( m_nodeManager.ConvertToData() );
				m_tileText.SetUsedTileText( m_nodeManager );
			}
		}
	}

	public void OnClick()
	{
		if ( IsFileNotSelected() )
			return;

		m_nodeManager.ClearData();

		var csvReader = new CSVReader( "//", Application.isEditor );
		csvReader.Load( CreateFilePath() );

		SetGridSize( csvReader );
		ReserveLoad();

		m_fileNameText.text = m_fileContentHolder.GetFileName();
	}

	private void ReserveLoad()
	{
		m_isWaitLoad	= true;
		m_frameCount	= 0;
	}

	private bool IsFileNotSelected()
	{
		return m_fileContentHolder.SelectedItem == null;
	}

	private string CreateFilePath()
	{
		// In the editor the .csv is read from the project folder; elsewhere the path is relative
		// to Resources and has no extension.
		if ( Application.isEditor )
		{
			return "Assets/Resources/Tables/Map/" + m_fileContentHolder.GetFileName() + ".csv";
		}
		else
		{
			return "Tables/Map/" + m_fileContentHolder.GetFileName();
		}
	}

	private void SetGridSize( CSVReader csvReader )
	{
		m_widthInputField.text	= csvReader.GetColumnCount(0).ToString();
		m_heightInputField.text	= csvReader.RowCount.ToString();
	}

	private void Load()
	{
		var csvReader = new CSVReader( "//", Application.isEditor );
		csvReader.Load( CreateFilePath() );

		var fileLoader = new UIEditorFileLoader( csvReader, m_nodeManager );
		fileLoader.Setup();
		m_isWaitLoad	= false;
		m_frameCount	= 0;
	}
}
