/// <summary>
/// Marker kinds for track points.
/// </summary>
public enum TrackPointType
{
    /// <summary>
    /// 普通
    /// </summary>
    None,

    /// <summary>
    /// 捡一半
    /// </summary>
    p1,

    /// <summary>
    /// 捡一整个
    /// </summary>
    p2,

    //恐龙主体
    DinosaurRoot,

    //恐龙部件
    DinosaurItem,
}
