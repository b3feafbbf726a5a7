/*
 * Holds one tutorial line's text, empty until Setup stores it.
 */
using UnityEngine;

public class TutorialData
{
	public const int JP_TEXT_INDEX = 0;

	public TutorialData()
	{
		Text = string.Empty;
	}

	public string Text { get; set; }

	public void Setup(string text)
	{
		Text = text;
	}
}
