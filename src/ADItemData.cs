/// <summary>
/// Two enums: ADSpot names the reward and panel points where an ad may appear, and ADType names the
/// kind of ad shown.
/// </summary>
public enum ADSpot
{
    //支付界面：金币礼包（红包）
    CoinGift,

    TryUseDinosaur,
    DoubleReward,
    CoinReward,
    CoinRange,
    DoubleScore,
    UseLottery,
    SignContract,

    //界面
    MainPanel_Show,
    DinasourPanel_Show,
    GameOverPanel_Show,
    GameOverPanel_Hide,

    Matching,
}

public enum ADType
{
    RewardVideoAD,
    SceneVideoAD,//开始/结束 场景视频
    CPAD,//互推插屏
    RedGift,//抖音红包

    NativeStartAD,//启动原生
    NativeEndAD,//结束原生
}
