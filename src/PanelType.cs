/// <summary>
/// Panel identifiers numbered from 0. Count is 10, the number of panels listed before it, and None
/// sits apart at 200.
/// </summary>
public enum PanelType
{
    MainMenuPanel,
    TopInfoPanel,
    SettingPanel,
    DinosaurPanel,
    NewDinosaurPanel,
    GameOverPanel,
    GameUIPanel,
    MatchPanel,
    LotteryPanel,
    ContractPanel,
    Count,
    None = 200
}
