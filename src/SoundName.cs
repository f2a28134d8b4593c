public enum SoundName
{
    Click,//点击
    Coin,//金币
    Countdown,//倒计时
    Destory_Tree,//破坏树
    Destory_Rock,//破坏石头
    Destory_House,//破坏房子
    Destory_WoodHouse,
    Attack_House,
    Explosion,//爆炸
    ElectricityNet,//电网
    ElectricityNet_Hit,//电网击中
    Missile,//导弹
    PropItemBox,//道具宝箱
    Speedup,//加速
    Shield,//护盾
    MissileFire,//导弹开火
    /// <summary>
    /// None is 100 to sit apart from real sound ordinals.
    /// </summary>
    None = 100,
}
