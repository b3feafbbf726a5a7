/*
 * Fills a scroll list with one entry per selectable map and remembers which entry was chosen. In
 * the editor the entries come from the CSV files in the map folder. On mobile they are m_fileName
 * followed by 0 up to m_fileCount - 1. On any other platform the list stays empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class UIFileListContent : MonoBehaviour
{
	[SerializeField]
	private RectTransform		m_scrollContentPrefab;
	[SerializeField]
	private string				m_fileName	= "Maze";
	[SerializeField]
	private int					m_fileCount	= 9;

	public Transform SelectedItem{ get; set; }

	private void Start()
	{
		SelectedItem		= null;

		// 拡張子が .csv のものを対象に取得し、scrollContent を取得する
		if ( Application.isEditor )
		{
			CreateFileListInEditor();
		}
		else if ( Application.isMobilePlatform )
		{
			CreateFileListInMobile();
		}
	}

	private void CreateFileListInEditor()
	{
		var directory = new DirectoryInfo( CreateFilePath() );
		FileInfo[] files = directory.GetFiles( "*.csv" );
		foreach ( FileInfo file in files )
		{
			RectTransform content	= Instantiate( m_scrollContentPrefab );
			// Passing false keeps the prefab's local layout under the list instead of its world
			// position.
			content.SetParent( transform, false );
			Text text				= content.GetComponentInChildren< Text >();
			text.text				= Path.GetFileNameWithoutExtension( file.Name );
		}
	}

	public static string CreateFilePath()
	{
		return "Assets/Resources/Tables/Map/";
	}

	public string GetFileName()
	{
		// An entry must be selected first; the name is read back from that entry's Text label.
		return SelectedItem.GetComponentInChildren< Text >().text;
	}

	private void CreateFileListInMobile()
	{
		for ( var i = 0; i < m_fileCount; ++i )
		{
			RectTransform content	= Instantiate( m_scrollContentPrefab );
			content.SetParent( transform, false );
			Text text				= content.GetComponentInChildren< Text >();
			text.text				= Path.GetFileNameWithoutExtension( m_fileName + i );
		}
	}
}
