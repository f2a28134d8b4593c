/// <summary>
/// Two game states; Playing is 0, so a default GameState value reads as Playing.
/// </summary>
public enum GameState
{
    Playing,
    Stop
}
