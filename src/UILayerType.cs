/// <summary>
/// Values are explicit 0 to 4, ordered from lowest to topmost layer.
/// </summary>
public enum UILayerType
{
    /// <summary>
    /// 固定层
    /// </summary>
    Fixed = 0,

    /// <summary>
    /// 默认层
    /// </summary>
    Default = 1,

    /// <summary>
    /// 弹窗层
    /// </summary>
    Dialog = 2,

    //加载层
    Loading = 3,

    //提示层
    Tip = 4,
}
