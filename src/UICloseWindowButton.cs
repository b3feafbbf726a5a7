/*
 * Hides the assigned target object when the button handler runs.
 */
using UnityEngine;

public class UICloseWindowButton : MonoBehaviour
{
	[SerializeField]
	private GameObject	m_target;

	public void OnClock()
	{
		m_target.SetActive( false );
	}
}
