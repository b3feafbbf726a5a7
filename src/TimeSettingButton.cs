/*
 * Sets the configured view duration to its own value, or to the no-limit value when unlimited. It
 * then has the parent TimeButtonRoot refresh all siblings. At start it writes its label and
 * disables itself if its duration matches the current setting.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button for setting the view time in Normal mode
/// </summary>
public class TimeSettingButton : MonoBehaviour
{
	[SerializeField]
	private int m_duration;

	[SerializeField]
	private bool m_isUnlimited;

	[SerializeField]
	private string m_unlimitedText = string.Empty;

	[SerializeField]
	private int m_unlimitedTextScale = 2;

	private Button m_button;

	private Transform m_transform;

	void Start ()
	{
		m_transform = transform;
		m_button = GetComponent<Button> ();
		SetupText ();
		SetButtonDisplay (SingletonMonoBehaviour<GameData>.Instance.LocalData.ConfigViewDuration == m_duration);
	}

	private void SetupText ()
	{
		Text text = GetComponentInChildren<Text> ();

		if (m_isUnlimited)
		{
			text.text = m_unlimitedText;
			// For example, font size 20 with scale 2 becomes 40.
			text.fontSize *= m_unlimitedTextScale;
		}
		else
		{
			text.text = m_duration.ToString ();
		}
	}

	public void SetButtonDisplay (bool isSelected)
	{
		// The current choice is shown by making it non-interactable.
		m_button.interactable = !isSelected;
	}
	
	public void OnClick ()
	{
		if (m_isUnlimited)
		{
			SingletonMonoBehaviour<GameData>.Instance.LocalData.ConfigViewDuration = GameDefine.NO_LIMIT_VIEW_DURATION;
		}
		else
		{
			SingletonMonoBehaviour<GameData>.Instance.LocalData.ConfigViewDuration = m_duration;
		}

		GetComponentInParent<TimeButtonRoot> ().SetupAllButtons (m_transform);
	}

}
