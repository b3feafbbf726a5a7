/*
 * Marks the session as exhibition mode, then runs the tutorial button's scene change.
 */
using UnityEngine;

public class EndlessModeButton : TutorialButton
{
    protected override void ChangeScene()
    {
        SingletonMonoBehaviour<GameData>.Instance.LocalData.IsExhibitionMode = true;

        base.ChangeScene();
    }
}
