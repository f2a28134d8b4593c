/*
 * Shared state and per-frame logic for a dinosaur, player or NPC. It keeps coins, a displayed
 * score and a score multiplier, each raising a change event when set, plus a base score that
 * decides the level within a cap that differs for the player and for NPCs. Init binds the
 * DinosaurMove and DinosaurProp components; StartMove then turns on three checks that UpdateFrame
 * runs before moving: throttled sphere casts that collect coins and initialize nearby obstacles,
 * and a per-frame cast that settles collisions with other dinosaurs, with a two-second cooldown
 * per opponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DinosaurControllerBase : MonoBehaviour {
    public int ctlId;
    public int dinasourId;
    public DinosaurMove dinosaurMove;
    public DinosaurProp dinosaurProp;
    public Vector3 direction = Vector3.zero;
    /// <summary>
    /// Reused hit buffers for the non-allocating sphere casts. Each cast reports at most the
    /// buffer's length (50, 200 or 7 hits).
    /// </summary>
    private RaycastHit[] coinHitArr = new RaycastHit[50];
    public float checkCoinRadius = 15;

    private RaycastHit[] initCheckRaycastHitArr = new RaycastHit[200];
    private RaycastHit[] attackCheckRaycastHitArr = new RaycastHit[7];

    private int _des_coinCount;
    private int _des_scoreCount;
    /// <summary>
    /// The unscaled total that decides the level. ScoreCount is the scaled total passed to
    /// listeners.
    /// </summary>
    private int baseScoreCount = 0;
    private float _des_scoreScale = 1;
    private int dinasourLevel = 1;


    /// <summary>
    /// The level cap read from SelfAnimalData in Init. For an NPC it is one input to its own cap.
    /// </summary>
    protected int curDinasourMaxLevel = 1;

    public DinosaurInfoParam infoData;

    public bool isNpc = false;
    public int DestroyCount = 0;

    public Action<int> CoinChangAction;
    public Action<int> ScoreChangeAction;
    public Action<float> ScoreScaleChangeAction;

    public int CoinCount {
        get => _des_coinCount;
        set {
            _des_coinCount = value;
            CoinChangAction?.Invoke(value);
        }
    }

    public int ScoreCount {
        get => _des_scoreCount;
        set {
            _des_scoreCount = value;
            // Stored score never drops below 0, and listeners get the stored value.
            _des_scoreCount = _des_scoreCount < 0 ? 0 : _des_scoreCount;
            ScoreChangeAction?.Invoke(_des_scoreCount);
        }
    }

    public int BaseScoreCount {
        get => baseScoreCount;
        set {
            baseScoreCount = value;
            baseScoreCount = baseScoreCount < 0 ? 0 : baseScoreCount;
            // The level comes from the clamped base score and is then held between 1 and the cap.
            // For example, if the data gives level 5 and the cap is 3, the level becomes 3.
            int level = SingletonBase<DinosaurLevelData>.Instance.GetLevelByScore(baseScoreCount);
            level = (level < 1 ? 1 : level);
            int lv = GetMaxDinosourLevel();
            level = level > lv ? lv : level;
            DinasourLevel = level;
        }
    }

    public float ScoreScale {
        get => _des_scoreScale;
        set {
            _des_scoreScale = value;
            ScoreScaleChangeAction?.Invoke(value);
        }
    }

    public int DinasourLevel {
        get => dinasourLevel;
        set {
            // The hook also runs when only the mover's level is out of step, and it runs before
            // the field updates, so overrides still see the old level here.
            if (dinasourLevel != value || dinosaurMove.level != value) {
                DinasourLevelChange(value);
            }

            dinasourLevel = value;
        }
    }

    protected virtual void DinasourLevelChange(int level) {
        dinosaurMove.SetLevel(level);
    }

    protected int GetMaxDinosourLevel() {
        int lv = 1;
        if (!isNpc) {
            lv = curDinasourMaxLevel;
        }
        else {
            // An NPC's cap depends on the player's current level, so CharacterMgr.Instance must
            // exist whenever an NPC's base score changes.
            lv = DataProperyTool.GetMaxNPCDinosourLevel(CharacterMgr.Instance.DinasourLevel, curDinasourMaxLevel, infoData.difficultyType);
        }

        lv = (lv < 1 ? 1 : lv);
        return lv;
    }


    /// <summary>
    /// NPC gains are first scaled by difficulty. The base score then gets that amount as it is,
    /// while the displayed score gets it times ScoreScale when isScale is true. For example, a gain
    /// of 10 with ScoreScale 1.5 adds 10 to the base, adds 15 to ScoreCount and returns 15.
    /// </summary>
    public int AddScore(int addScore, bool isScale = true) {
        if (isNpc) {
            addScore = (int) (addScore * DataProperyTool.GetBaseScoreScale(infoData.difficultyType));
        }

        BaseScoreCount += addScore;

        int addScoreRes = addScore;
        // Both branches add addScoreRes; isScale only decides whether ScoreScale multiplies it
        // first. The int cast truncates toward zero.
        if (isScale) {
            addScoreRes = (int) (addScore * ScoreScale);
            ScoreCount += addScoreRes;
        }
        else {
            ScoreCount += addScoreRes;
        }

        return addScoreRes;
    }

    public void AddCoin(int addCoin) {
        // For the player with the ad double-coin flag set, positive gains are doubled, and the
        // doubled amount is also added to GameMgr's tally; for example, a 3-coin pickup adds 6 to
        // both.
        if (!isNpc && GameMgr.Instance.isAdDoubleCoin && addCoin > 0) {
            addCoin *= 2;
            GameMgr.Instance.doubleAdCoinAddCount += addCoin;
        }

        CoinCount += addCoin;
    }

    public virtual void Init(int dinosourId) {
        this.dinasourId = dinosourId;
        // infoData must be assigned before Init for ctlId to be copied.
        if (infoData != null) {
            ctlId = infoData.ctlId;
        }

        selfTransform = transform;
        dinosaurMove = GetComponent<DinosaurMove>();
        dinosaurMove.Init(dinasourId);
        dinosaurMove.dinosourController = this;

        dinosaurProp = GetComponent<DinosaurProp>();
        dinosaurProp.Init();
        dinosaurProp.dinosourController = this;
        curDinasourMaxLevel = SingletonBase<SelfAnimalData>.Instance.GetMaxLevel(dinasourId);
    }

    static int CheckCoinInterval = 5;
    static float CoinRadius = 4;
    public Transform selfTransform;
    protected bool isCheckCoin = false;
    private int checkCoinCurConter = 0;
    protected bool isInitCheck = false;
    static float InitCheckRadius = 30f;
    static int InitCheckInterval = 3;
    private int initCheckCounter = 0;
    protected bool isAttackCheck = false;
    private Dictionary<DinosaurControllerBase, float> attackDinosourTimeDic = new Dictionary<DinosaurControllerBase, float>();

    public virtual void StartMove() {
        dinosaurMove.StartMove();
        isCheckCoin = true;
        isInitCheck = true;
        isAttackCheck = true;
        // The pickup radius is reread on each StartMove, and only the player gets the larger ad
        // radius.
        checkCoinRadius = BuildSetting.Instance.coinRange;
        if (!isNpc) {
            if (GameMgr.Instance.isDoubleRangeCoinRadius) { 
                checkCoinRadius = BuildSetting.Instance.coinAdRange;
            }
        }
    }

    public virtual void StopMove() {
        isCheckCoin = false;
        isInitCheck = false;
        isAttackCheck = false;
        dinosaurMove.StopMove();
    }

    public virtual void UpdateFrame() {
        if (isCheckCoin) {
            UpdateCheckCoin();
        }

        if (isInitCheck) {
            UpdateInitCheck();
        }

        if (isAttackCheck) {
            UpdateAttackCheck();
        }

        dinosaurMove.UpdateFrame();
    }

    #region 碰撞检测路障

    protected void UpdateCheckCoin() {
        checkCoinCurConter++;
        // The counter must exceed the interval, so the coin check runs once every 6 frames and the
        // obstacle check below once every 4 frames.
        if (checkCoinCurConter > CheckCoinInterval) {
            checkCoinCurConter = 0;
            CheckCoin();
        }
    }

    private void CheckCoin() {
        var checkPos = selfTransform.position;
        // The radius grows with body scale. The sweep goes 1 unit forward and hits only layer 11,
        // and only objects there tagged Prop that carry a Coin are collected.
        float checkRadius = checkCoinRadius * dinosaurMove.bodyScale;
        int rayHitCount = Physics.SphereCastNonAlloc(checkPos, checkRadius, dinosaurMove.transform.forward, coinHitArr, 1f, 1 << 11);
        if (rayHitCount > 0) {
            for (int i = 0; i < rayHitCount; i++) {
                var raycastHit = coinHitArr[i];
                if (raycastHit.transform.CompareTag("Prop")) {
                    var coin = raycastHit.transform.GetComponent<Coin>();
                    if (coin != null) {
                        coin.GetCoin(this);
                    }
                }
            }
        }
    }

    protected void UpdateInitCheck() {
        initCheckCounter++;
        if (initCheckCounter > InitCheckInterval) {
            initCheckCounter = 0;
            InitCheck();
        }
    }

    private void InitCheck() {
        var checkPos = selfTransform.position;
        float checkRadius = InitCheckRadius;
        // A fixed 30-unit sphere is swept 60 units forward against layer 0. Each obstacle it hits
        // gets Init on every run while it is in range.
        int rayHitCount = Physics.SphereCastNonAlloc(checkPos, checkRadius, dinosaurMove.transform.forward, initCheckRaycastHitArr, checkRadius * 2, 1);
        if (rayHitCount > 0) {
            for (int i = 0; i < rayHitCount; i++) {
                var raycastHit = initCheckRaycastHitArr[i];
                if (raycastHit.transform.CompareTag("Obstacle")) {
                    var bornObj = raycastHit.transform.GetComponent<PlanetObjBase>();
                    if (bornObj != null) {
                        bornObj.Init();
                    }
                }
            }
        }
    }

    protected void UpdateAttackCheck() {
        AttackCheck();
    }

    private void AttackCheck() {
        var checkPos = selfTransform.position;
        float checkRadius = dinosaurMove.GetBodyRadius();
        int attackCheckLayerMask = 1 << 12;
        // The mask selects layer 12, and the sweep distance equals the body radius. This runs
        // every frame while enabled.
        int rayHitCount = Physics.SphereCastNonAlloc(checkPos, checkRadius, dinosaurMove.transform.forward, attackCheckRaycastHitArr, checkRadius, attackCheckLayerMask);
        if (rayHitCount > 0) {
            for (int i = 0; i < rayHitCount; i++) {
                var raycastHit = attackCheckRaycastHitArr[i];
                DinosaurControllerBase ctlBase = raycastHit.transform.GetComponent<DinosaurControllerBase>();
                if (ctlBase != null && ctlBase != this) {
                    // Both sides are settled at once, and only this side plays the effect. When
                    // the other dinosaur's own check hits back, the cooldown stops a second
                    // scoring within 2 seconds.
                    AttackHit(ctlBase, true);
                    ctlBase.AttackHit(this);
                }
            }
        }
    }

    public void AttackHit(DinosaurControllerBase otherDinosour, bool isPlayHitEffct = false) {
        if (attackDinosourTimeDic.ContainsKey(otherDinosour)) {
            float lastTime = attackDinosourTimeDic[otherDinosour];
            if (Time.timeSinceLevelLoad - lastTime < 2) {
                return;
            }
        }

        float otherDinosourBodySize = otherDinosour.dinosaurMove.GetBodySize();
        float selfBodySize = dinosaurMove.GetBodySize();
        int addScoreCount = 0, addBaseScore = 0;
        bool isBeHit = false;
        bool isAttack = false;
        // Equal size, within 0.001, is settled by displayed score. A tied score counts as a loss
        // for both sides.
        if (Math.Abs(selfBodySize - otherDinosourBodySize) < 0.001f) {
            if (ScoreCount > otherDinosour.ScoreCount) {
                isAttack = true;
            }
            else {
                isAttack = false;
            }
        }
        else if (selfBodySize > otherDinosourBodySize) {
            isAttack = true;
        }
        else {
            isAttack = false;
        }

        if (isAttack) {
            // The winner's base gain is the loser's displayed score times attackScorePercent,
            // divided by the loser's ScoreScale, scaled by difficulty for an NPC and kept at least
            // 1. For example, score 200, percent 0.1 and loser scale 2 give a base gain of 10, and
            // a winner scale of 1.5 adds 15.
            addBaseScore = (int) (otherDinosour.ScoreCount * BuildSetting.Instance.attackScorePercent / otherDinosour.ScoreScale);
            if (isNpc) {
                addBaseScore = (int) (addBaseScore * DataProperyTool.GetBaseScoreScale(infoData.difficultyType));
            }

            addBaseScore = addBaseScore < 1 ? 1 : addBaseScore;
            addScoreCount = (int) (addBaseScore * ScoreScale);
        }
        else {
            // A shielded loser loses nothing, and no cooldown time is recorded for it.
            if (dinosaurProp.isShield) {
                return;
            }

            // The loser drops that percent of its displayed score, and its base drops by that
            // amount divided by its own scale. For example, score 200, percent 0.1 and scale 2
            // give -20 and -10.
            addScoreCount = -(int) (ScoreCount * BuildSetting.Instance.attackScorePercent);
            addBaseScore = (int) (addScoreCount / ScoreScale);
            isBeHit = true;
        }

        // The change is applied one frame later, so the other side's AttackHit in this same check
        // still reads the scores from before the collision.
        TimerMgr.StartFramesTimer(1, delegate { 
            BaseScoreCount += addBaseScore;
            ScoreCount += addScoreCount;
        });
        
        if (!isNpc) {
            TopInfoPanel.Instance.PlayHitScore(this, addScoreCount);
        }

        if (!attackDinosourTimeDic.ContainsKey(otherDinosour)) {
            attackDinosourTimeDic.Add(otherDinosour, Time.timeSinceLevelLoad);
        }
        else {
            attackDinosourTimeDic[otherDinosour] = Time.timeSinceLevelLoad;
        }

        if (isBeHit) {
            // The knockback points away from the other dinosaur.
            var endForce = (selfTransform.position - otherDinosour.selfTransform.position).normalized;
            dinosaurMove.BeHitByOtherDinosour(endForce);
        }

        if (isPlayHitEffct) {
            var pos = (selfTransform.position + otherDinosour.selfTransform.position) / 2;
            var eff = new GamePSParam("TX_Attack01", 2f, pos);
            GamePSPool.Instance.PlayPS(eff);
        }
    }

    #endregion

    public void Reset() {
        CoinCount = 0;
        ScoreCount = 0;
        BaseScoreCount = 0;
        ScoreScale = SingletonBase<PlayerData>.Instance.playerData.playerInfo.scoreScale;
        DinasourLevel = 1;
        DestroyCount = 0;
        // infoData must be set, since its initialIndex picks the start position.
        selfTransform.position = MonoSingletonBase<InitialPointMgr>.Instance.GetInitialPos(infoData.initialIndex);
        direction = Vector3.forward;
        selfTransform.localEulerAngles = new Vector3(0, -135, 0);
        dinosaurMove.Reset();
        dinosaurProp.Reset();
    }

    public void SubAttackByProp(int attack) {
        // A base score of 0 ignores prop damage. Otherwise the loss goes through AddScore, so the
        // setters keep both totals at 0 or above.
        if (BaseScoreCount <= 0) {
            return;
        }

        int addScoreCount = AddScore(-attack);
        if (!isNpc) {
            TopInfoPanel.Instance.PlayHitScore(this, addScoreCount);
        }
    }

    public void AddAttackByProp(int attack) {
        int addScoreCount = AddScore(attack);
        if (!isNpc) {
            TopInfoPanel.Instance.PlayHitScore(this, addScoreCount);
        }
    }
}
