/// <summary>
/// Two cache kinds, NORMAL at 0 and FOREVER at 1, so a default value reads as NORMAL.
/// </summary>
public enum CacheType
{
    NORMAL,
    FOREVER,
}
