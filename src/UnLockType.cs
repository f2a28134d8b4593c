/// <summary>
/// Unlock conditions, numbered from Coin at 0 up to Day at 5.
/// </summary>
public enum UnLockType
{
    Coin,
    Play,
    RoundDestroy,
    AllDestroy,
    Score,
    Day,
}
