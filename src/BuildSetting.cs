using UnityEngine;

/// <summary>
/// 配置游戏参数
/// </summary>
public class BuildSetting : ScriptableObject 
{
    private static BuildSetting _instance;
    [Header("游戏的语言")]
    public LanguageType languageType;

    /// <summary>
    /// Unity does not serialize delegate fields, so subscribers exist only at runtime and are never
    /// stored in the asset.
    /// </summary>
    public System.Action<bool> CopyrightChangeEvent;

    [Header("*超休闲游戏oppo按钮")]
    public bool showMoreGame;

    [Header("显示著作权")]
    public bool IsShowCopyright = true;

    [Header("显示Toast")]
    public bool isUnityShowToast = true;

    [Header("是否显示广告")]
    public bool IsShowAds = true;

    [Header("是否显示广告图标")]
    public bool IsShowAdIcon = true;

    /// <summary>
    /// When set, LorbetraSdkUtil.CreateAd reports success immediately, without storing the callback
    /// or calling into Java.
    /// </summary>
    [Header("是否广告直接成功")]
    public bool IsFreeAd;

    [Header("金币礼包(主界面) 金币数量")]
    public int coinGiftCount = 500;

    [Header("金币奖励(新恐龙界面) 金币数量")]
    public int coinRewardCount = 500;

    [Header("原本吸收金币范围")]
    public float coinRange = 10f;

    [Header("广告后吸收金币范围")]
    public float coinAdRange = 30f;

    [Header("困难NPC恐龙检测范围")]
    public float surroundCheckRadius_diffculty = 7f;
    [Header("中等NPC恐龙检测范围")]
    public float surroundCheckRadius_middle = 7f;
    [Header("恐龙攻击分数增加减少百分比")]
    public float attackScorePercent = 0.15f;
    [Header("恐龙攻击力度")]
    public float attackForce = 400;

    [Header("恐龙位置标签显示距离")]
    public float posLabelDis = 500;

    /// <summary>
    /// LorbetraSdkUtil overwrites this and tryDinosaurDailyLimit at runtime from native messages,
    /// so the asset value is only the default.
    /// </summary>
    [Header("金币礼包每天限制次数")]
    public int coinGiftDailyLimit = 5;

    [Header("试用恐龙每天限制次数")]
    public int tryDinosaurDailyLimit = 2;

    [Header("双倍金币的持续时间")]
    public float doubleCoinTime = 15f;

    [Header("免费评测裸包")]
    [HideInInspector]
    public bool isFree = false;

    [Header("加速道具，速度加成百分比")]
    public float speedupPercent = 0.7f;

    [Space(30)]
    public float shieldDuration = 3f;
    public float speedupDuration = 3f;
    public float electricityNetDuration = 3f;
    public float electricShockDuration = 3f;
    public float electricAttackPercent = 0.05f;
    public float bombAttackPercent = 0.05f;
    public float missileAttackPercent = 0.05f;

    [Header("是否解锁所有恐龙")]
    public bool IsUnDinosaur;

    public PropType testPropType = PropType.None;

    /// <summary>
    /// 当修改是否显示著作权， 回调修改
    /// </summary>
    public void EventChange()
    {
        CopyrightChangeEvent?.Invoke(IsShowCopyright);
    }



    public static BuildSetting Instance
    {
        get
        {
            // The asset is loaded on first access only. If it is missing, Resources.Load returns
            // null and every later access tries the load again.
            if (_instance == null)
            {
                _instance = Resources.Load<BuildSetting>("Config/BuildSetting");
            }
            return _instance;
        }
    }
}
