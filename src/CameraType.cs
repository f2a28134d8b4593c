/// <summary>
/// Camera roles; members take implicit ordinals 0 to 4.
/// </summary>
public enum CameraType
{
    GamePlay,//游戏中
    MainPanel,//主界面
    Effect,//界面特效
    Select,
    GameEndEffect,
}
