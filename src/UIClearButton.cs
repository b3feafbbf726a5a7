/*
 * Clears all editor node data and resets the file-name label to the no-file text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClearButton : MonoBehaviour
{
	[SerializeField]
	private UINodeManager	m_nodeManager;
	[SerializeField]
	private Text			m_fileNameText;
	[SerializeField]
	private string			m_noFileText = "No File";

	public void OnClick()
	{
		m_nodeManager.ClearData();
		m_fileNameText.text = m_noFileText;
	}
}
