/*
 * Opens the configured URL when clicked.
 */
using UnityEngine;

public class OpenWebButton : MonoBehaviour
{
    [SerializeField]
    string m_url = string.Empty;
	
	public void OnClick()
    {
        Application.OpenURL(m_url);
    }
}
