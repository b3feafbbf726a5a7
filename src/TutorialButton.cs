/*
 * Scene-change button for the practice tutorial that stops the BGM before the click sound. Before
 * leaving, it clears and saves the first-time flag, selects the tutorial level and mode, runs game
 * setup and tags the Practice screen.
 */
using UnityEngine;
using LocalyticsUnity;

public class TutorialButton : ChangeSceneButton 
{

	public override void OnClick ()
	{
		base.OnClick ();
	}

	protected override void PlaySE ()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.StopBGM (GameDefine.FADE_DURATION);
		base.PlaySE();
	}

	protected override void ChangeScene ()
	{
		//Set the first time round flag in system data and save it.
		SingletonMonoBehaviour<GameData>.Instance.SystemData.DisableFirstTimeFlag();
		SingletonMonoBehaviour<GameData>.Instance.SaveSystemData();
		
		Debug.Log("Changing tutorial scene");
		
		SingletonMonoBehaviour<GameData>.Instance.LocalData.SelectedLevel = GameDefine.TUTORIAL_LEVEL;
		SingletonMonoBehaviour<GameData>.Instance.LocalData.GameMode = GameDefine.GameMode.Tutorial;
		// Setup receives LocalData only after the level and mode are set.
		GameSetuper.Setup(SingletonMonoBehaviour<GameData>.Instance.LocalData);

		Localytics.TagScreen ("Practice");

		Debug.Log("Changing tutorial scene2");
		
		base.ChangeScene();
	}
}
