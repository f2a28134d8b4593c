/// <summary>
/// Four corner positions for a tip, numbered 0 to 3 starting from LeftTop.
/// </summary>
public enum NoteTipsPosType
{
    LeftTop,
    LeftButtom,
    RightTop,
    RightButtom,
}
