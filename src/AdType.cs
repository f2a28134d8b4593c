/// <summary>
/// Ad trigger points, with paired Show and Hide members for panels. The names overlap ADSpot, but
/// the two are distinct types.
/// </summary>
public enum AdType
{
    CoinGift,
    TryUseDinosaur,
    DoubleReward,
    CoinReward,
    CoinRange,
    DoubleScore,
    MainPanel_Show,
    MainPanel_Hide,
    DinasourPanel_Show,
    DinasourPanel_Hide,
    GameOverPanel_SHow,
    GameOverPanel_Hide,
    NewDinasourPanel_Show,
    NewDinasourPanel_Hide,
    SettingPanel_Show,
    SettingPanel_Hide,
}
