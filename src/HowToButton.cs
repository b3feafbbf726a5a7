/// <summary>
///     Player controller for "How To Button".
///     Go to How To screen from Main Menu.
/// </summary>
public class HowToButton : ChangeSceneButton {
}
