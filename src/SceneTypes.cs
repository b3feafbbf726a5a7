/// <summary>
/// Scenes by build index: the value is passed to the scene loader, so the order must match the
/// build settings. Game and Random are the in-game scenes (Utility.IsInGameScene); LoadGame
/// (index 6) never allows the pause menu (GameStateManager).
/// </summary>
public enum SceneTypes
{
    Boot = 0,
    Title = 1,
    MainMenu = 2,
    Game = 3,
    Random = 4,
    Terms = 5,
    LoadGame = 6,
    Privacy = 7,
}
