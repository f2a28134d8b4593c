public enum PropType
{
    Bomb,//炸弹
    ElectricityNet,//电网
    FlyShoe,//飞行鞋
    Missile,//导弹
    Shield,//护盾
    /// <summary>
    /// None is last (5), so a default PropType is Bomb.
    /// </summary>
    None,
}
