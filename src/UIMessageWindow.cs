/*
 * A message panel that hides itself at start-up and reappears with new text when ShowMessage is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageWindow : MonoBehaviour
{
	private Text	m_text;
	private void Start()
	{
		m_text = GetComponentInChildren<Text>();
		// Start has already found the Text before hiding, so later calls can set it while the
		// window is inactive.
		gameObject.SetActive(false);
	}

	public void ShowMessage(string message)
	{
		gameObject.SetActive(true);
		m_text.text = message;
	}
}
