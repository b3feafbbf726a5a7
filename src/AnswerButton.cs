/*
 * Forwards a click to the game state manager's Answer state and starts its playback and the click
 * sound only when that state reports it is playable.
 */
using UnityEngine;

/// <summary>
///     Player controller for answer button
/// </summary>
public class AnswerButton : MonoBehaviour {
    public void OnClick() {
        var gsm = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameStateManager>();

        var state = gsm.GetState(GameStateManager.States.Answer) as AnswerState;

        if (!state.IsPlayable()) {
            return;
        }

        state.StartPlayback();

        Utility.OnButtonClick();
    }
}
