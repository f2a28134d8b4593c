/// <summary>
/// Build flavour for payment display.
/// </summary>
public enum PayVersionType
{
    ShenHe,//审核版本
    LiBaoBai,//礼包白
    LiBaoHei,//礼包黑
    IOS
}
