/*
 * Parent of the time buttons. SetupAllButtons makes only the selected child non-interactable and
 * each child is expected to carry a TimeSettingButton.
 */
using UnityEngine;

public class TimeButtonRoot : MonoBehaviour 
{
	private Transform m_transform;

	void Start ()
	{
		m_transform = transform;
	}

	public void SetupAllButtons (Transform selectedButton)
	{
		int count = m_transform.childCount;

		for (int i = 0; i < count; i++)
		{
			Transform button = m_transform.GetChild (i);
			TimeSettingButton setting = button.GetComponent<TimeSettingButton> ();
			setting.SetButtonDisplay (button == selectedButton);
		}
	}

}
