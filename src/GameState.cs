/// <summary>
/// Names for the values of GameManager.state that other scripts compare against.
/// </summary>
public enum GameState
{
    PLAY = 1
}
