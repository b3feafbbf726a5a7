/*
 * A scene-change button that fades out the BGM before its sound effect. It picks a random level
 * from 5 to 16, because the integer Random.Range excludes its upper bound, sets normal mode and
 * runs the game setup before changing scene.
 */
using UnityEngine;

public class RandomButton : ChangeSceneButton
{
    protected override void PlaySE()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(GameDefine.FADE_DURATION);
        base.PlaySE();
    }

    protected override void ChangeScene()
    {
        // レベルをランダムにします
        SingletonMonoBehaviour<GameData>.Instance.LocalData.SelectedLevel = Random.Range(5, 17);
        SingletonMonoBehaviour<GameData>.Instance.LocalData.GameMode = GameDefine.GameMode.Normal;
        GameSetuper.Setup(SingletonMonoBehaviour<GameData>.Instance.LocalData);

        base.ChangeScene();
    }
}
