/*
 * Starts automatic maze play. The background music stops before the inherited sound effect plays.
 * Before the inherited scene change, the first-time flag is cleared and saved, the game mode is
 * set to Automatic, and GameSetuper runs on local data that already carries that mode.
 */
using UnityEngine;

public class AutoMazeButton : ChangeSceneButton
{
    protected override void PlaySE()
    {
        SoundManager.Instance.StopBGM(GameDefine.FADE_DURATION);
        base.PlaySE();
    }

    protected override void ChangeScene()
    {
        SingletonMonoBehaviour<GameData>.Instance.SystemData.DisableFirstTimeFlag();
        SingletonMonoBehaviour<GameData>.Instance.SaveSystemData();
        SingletonMonoBehaviour<GameData>.Instance.LocalData.GameMode = GameDefine.GameMode.Automatic;

        GameSetuper.Setup( SingletonMonoBehaviour< GameData >.Instance.LocalData );

        base.ChangeScene();
    }

}
