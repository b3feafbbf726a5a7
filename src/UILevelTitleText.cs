/*
 * Writes the selected level's title into its Text once, then removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelTitleText : UIMainMenuText 
{

	void Start()
	{
		GetComponent<Text> ().text = LevelSelectButton.CreateLevelText (SingletonMonoBehaviour<GameData>.Instance.LocalData.SelectedLevel, m_messageType);
		Destroy (this);
	}
}
