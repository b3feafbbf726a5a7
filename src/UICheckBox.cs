/*
 * Pairs a Toggle with an optional child InputField that holds a number. Switching the toggle off
 * writes -1 into the field and hides it; switching it on shows the field again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICheckBox : MonoBehaviour
{
	private Toggle		m_toggle;
	private InputField	m_inputField;

	private void Start()
	{
		m_toggle		= GetComponent< Toggle >();
		m_inputField	= GetComponentInChildren< InputField >();
	}

	public bool HasInputfield
	{
		get{ return m_inputField != null; }
	}

	public bool IsOn
	{
		get{ return m_toggle.isOn; }
	}

	public int Value
	{
		// int.Parse throws on text that is not an integer, and this getter needs an input field to
		// exist.
		get{ return int.Parse( m_inputField.text ); }
	}

	public void SetToggle( bool isOn )
	{
		m_toggle.isOn = isOn;
		OnToggle();
	}

	public void OnToggle()
	{
		if ( HasInputfield )
		{
			if ( !m_toggle.isOn )
			{
				m_inputField.text = (-1).ToString();
			}
			m_inputField.gameObject.SetActive( m_toggle.isOn );
		}
	}

	public void SetInputField( int data )
	{
		if ( !HasInputfield )
			return;

		m_inputField.text = data.ToString();
	}
}
