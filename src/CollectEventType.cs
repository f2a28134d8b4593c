/// <summary>
/// Event names for data collection, covering ad kinds, level stages, panel visits, ad rewards and
/// game results. The first six members repeat ADType in name and order.
/// </summary>
public enum CollectEventType
{
    RewardVideoAD,
    SceneVideoAD,//开始/结束 场景视频
    CPAD,//互推插屏
    RedGift,//抖音红包

    NativeStartAD,//启动原生
    NativeEndAD,//结束原生
    StartGame,

    Level_Matching,
    Level_Start,
    Level_End,

    UI_Character,
    UI_Main,
    UI_Finish,

    AD_ExtraReward,
    AD_BeginEffect,
    AD_GetCoin,
    AD_Try,
    AD_NewCh,
    AD_DoublePoints,
    FirstPlayGameAndStart,
    Get_Dinosaur,
    Try_Dinosaur,
    
    /// <summary>
    /// Ui_Main and UI_Main are separate members whose names differ only in letter case.
    /// </summary>
    Ui_Main,
    Ui_Select,
    Ui_Setting,
    Ui_New,
    Ui_End,

    Game,
    PointsLevel,
    Use_Dinosaur,
    Game_Ranking,
    Game_ConsecutiveWin,
    
    AD_Coin,
    AD_NewDioCoin,
    AD_DoubleCoin,
    AD_StartCoin,
}
