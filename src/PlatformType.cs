/// <summary>
/// Three platform members, YiDong, DianXin and LianTong, valued 0 to 2 in that order.
/// </summary>
public enum PlatformType
{
    YiDong,
    DianXin,
    LianTong
}
