/*
 * When the pause menu finishes closing, it re-enables the game state manager and passes false to
 * the pause-change setup before the base close handling runs.
 */
using UnityEngine;

public class PauseMenuUI : UIMenuWindowBase
{
    protected override void OnCloseEnd()
    {
        var gameState = Utility.FindGameStateManager();
        gameState.enabled = true;

        Utility.SetupObjectOnPauseChange(false);

        base.OnCloseEnd();
    }

    public override void OnSelected()
    {
        // 今の順番より0にすると上にもう一度重ねるのと変わらなくなります
        transform.SetSiblingIndex(Mathf.Max(transform.GetSiblingIndex() - 1, 0));
        base.OnSelected();
    }
}
