using UnityEngine;

public class WaitAnswerButton : MonoBehaviour {
    // PUBLIC METHODS

    /// <summary>
    ///     Called when button is clicked on
    /// </summary>
    public void OnClick() {
        // Signals the state manager before the window is destroyed.
        Utility.FindGameStateManager().Select();
        Utility.OnButtonClick();

        // The whole root window is destroyed, not just the button.
        var window = Utility.FindRoot(transform);
        Destroy(window.gameObject);
    }
}
