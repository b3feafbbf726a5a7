/*
 * Writes the edited grid back under the loaded file's name when the update button is pressed. The
 * shown file name must contain the converter's default name; otherwise a message is shown and
 * nothing is saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpdateButton : MonoBehaviour
{
	[SerializeField]
	private UINodeConverter	m_nodeConverter;

	[SerializeField]
	private Text	m_fileText;

	public void OnClick()
	{
		// The check is a substring match, so with default "Maze" a label "Maze_2" passes but
		// "Level1" is refused.
		if(m_fileText.text.Contains(m_nodeConverter.DefaultFileName) == false)
		{
			Debug.Log ("File is NOT selected!\nFile Name = " + m_fileText.text);
			m_nodeConverter.ShowMessage("File is NOT selected!\nFile Name = " + m_fileText.text);
			return;
		}

		m_nodeConverter.UpdateLoadedFile(m_fileText.text);
	}

}
