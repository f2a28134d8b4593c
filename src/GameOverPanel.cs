/*
 * Shows the end-of-round results: ranks every dinosaur, turns this round's score, coins and
 * destroy count into stored player stats, then reveals buttons, bonus rows and an animated
 * leaderboard. Show either waits for a double-coin reward video or goes straight to ShowResult,
 * which sorts the dinosaurs, sets selfRank and then calls SetData. SetData fills
 * addCoinTriggerArr, addCoin and destroyCount, which ShowCoinAddItem, SetCoinAddItem and
 * DoubleClickAwardCallback read later. Hide undoes what Show changed (fog, shadow quality, camera
 * follow).
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class GameOverPanel : BasePanel
{
    public Image imgWinBg;
    public GameObject imgHighScore;

    public Text scoreScaleTxt;
    public TextMeshProUGUI scoreTxt;
    public TextMeshProUGUI coinTxt;
    public ShowDinosaurModel showDinasour;

    public Transform coinAddItemContainer;
    //自增吸入到奖杯中的特效
    public Transform coinImgTranform;
    //右下角按钮集合
    public GameObject doubleRewardBtnGo;
    public GameObject lotteryBtnGo;
    public GameObject continueBigBtnGO;
    public GameObject continueSmallBtnGO;
    /// <summary>
    /// Indexed by AddCoinType value; true marks a coin bonus earned this round, and SetData clears
    /// it before refilling it.
    /// </summary>
    private bool[] addCoinTriggerArr = new bool[AddCoinTypeCount];
    public List<CoinAddItem> coinAddItemList = new List<CoinAddItem>();

    public PlayableAsset adPlayalble, noAdPlayable;
    PlayableDirector playableDirector;

    /// <summary>
    /// Last enum value plus one, so 3; this holds only while the values run 0, 1, 2 with Destory
    /// last.
    /// </summary>
    public const int AddCoinTypeCount = (int)AddCoinType.Destory + 1;
    public enum AddCoinType
    {
        NewRecord = 0,//本局有新记录
        Biggest = 1,//变大
        Destory = 2,//摧毁个数
    }

    /// <summary>
    /// Set in ShowResult before SetData reads it for win and loss streaks; it keeps the previous
    /// round's value if no entry matches the player.
    /// </summary>
    int selfRank = 1;

    int destroyCount;
    bool isHighScore;

    SpawnPool pool;

    private int addCoin;
    private int addScore;

    public GameObject imgCaiDai;
    public RawImage imgModel;
    public GameObject rankItemContent;
    public List<GameOverRankItem> rankItems;
    public Image imgWin;

    public override void Init()
    {
        base.Init();
        Util.GetItemList(coinAddItemContainer, ref coinAddItemList);
        pool = PoolManager.Pools["GamePSPool"];
        playableDirector = GetComponent<PlayableDirector>();
        rankItems = new List<GameOverRankItem>();
        // Eight rank rows are built once, and only the first three start visible; ShowResult
        // indexes one row per dinosaur, so the dinosaur list must hold at most eight entries.
        for (int i = 0; i < 8; i++)
        {
            RectTransform rank = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("GameOverRankItem").GetComponent<RectTransform>();
            rank.SetParent(rankItemContent.transform);
            rank.localPosition = Vector3.zero;
            if (i >= 3)
            {
                rank.gameObject.SetActive(false);
            }
            rankItems.Add(rank.GetComponent<GameOverRankItem>());

        }

    }

    private void ResetBoolArr(bool[] boolArr)
    {
        for (int i = 0; i < boolArr.Length; i++)
        {
            boolArr[i] = false;
        }
    }
    public void OnHideBtnClick()
    {
        CloseCurPanel();
    }

    private void CloseCurPanel()
    {
        Hide();
        UIMgr.ShowPanel(PanelType.MainMenuPanel, null);
        DinosaurPanel.Instance.RefreshAllItem();
        AudioManager.Instance.PlaySound(SoundName.Click);
        FindObjectOfType<DinosaurMove>().AddAttack(0);
        FindObjectOfType<DinosaurMove>().AddBodyScale(0);
        FindObjectOfType<DinosaurMove>().Reset();
    }

    public void OnSpinClick()
    {
        UIMgr.ShowPanel(PanelType.LotteryPanel, null);
        AudioManager.Instance.PlaySound(SoundName.Click);
    }

    /// <summary>
    /// Reverses Show: fog and default shadows come back, the follow camera is re-enabled, and the
    /// leaderboard and streamer are hidden for the next showing.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        rankItemContent.gameObject.SetActive(false);
        GameMgr.Instance.SetDefaultShadowQuality();
        imgCaiDai.gameObject.SetActive(false);
        DinosaurPanel.Instance.ResetTryUse();
        TopInfoPanel.Instance.Reset();
        CameraFollow.Instance.gameObject.SetActive(true);
        MonoSingletonBase<ADInterface>.Instance.SendADEvent(ADType.NativeEndAD, ADSpot.GameOverPanel_Hide);
        RenderSettings.fog = true;

    }

    public override void Show()
    {
        base.Show();
        RenderSettings.fog = false;
        // Every result button starts hidden; the timeline and ShowResult decide which ones appear.
        imgHighScore.gameObject.SetActive(false);
        doubleRewardBtnGo.SetActive(false);
        lotteryBtnGo.SetActive(false);
        continueSmallBtnGO.SetActive(false);
        continueBigBtnGO.SetActive(false);
        showDinasour.gameObject.SetActive(true);
        imgModel.gameObject.SetActive(true);
        // LoadModel only reloads when the dinosaur id differs from the one already shown.
        showDinasour.LoadModel(GameMgr.Instance.dinasourId);
        showDinasour.animatorMgr.Yell();
        imgModel.gameObject.SetActive(true);
        GameMgr.Instance.SetHighShadowQuality();
        // The streamer appears 0.45 s after the panel opens.
        TimerMgr.StartSimpletTimer(0.45f, () =>
        {
            imgCaiDai.gameObject.SetActive(true);
        });
        CameraFollow.Instance.gameObject.SetActive(false);

        //是否获取双倍积分
        if (GameMgr.Instance.isAdActiveDoubleCoin)
        {
            CollectInfoEvent.SendEvent(CollectEventType.AD_DoublePoints);
            MonoSingletonBase<ADInterface>.Instance.SendADVideoEvent(ADType.RewardVideoAD,ADSpot.DoubleScore,(bool isSuccess)=>{
                if(!isSuccess){
                    //退回广告翻倍添加的所有金币
                    CharacterMgr.Instance.CoinCount -= GameMgr.Instance.doubleAdCoinAddCount;
                }else{
                    CollectInfoEvent.SendEvent(CollectEventType.RewardVideoAD,ADSpot.DoubleScore.ToString(),"success");
                }
                //显示结果
                ShowResult();
            });
        }
        else
        {
            MonoSingletonBase<ADInterface>.Instance.SendADEvent(ADType.NativeStartAD,ADSpot.GameOverPanel_Show);
            MonoSingletonBase<ADInterface>.Instance.SendADEvent(ADType.SceneVideoAD,ADSpot.GameOverPanel_Show);
            ShowResult();
        }
        
        // These run at once, before ShowResult when the ad branch is taken.
        CollectInfoEvent.SendEvent(CollectEventType.UI_Finish);
        LotteryPanel.Instance.isLocateMainUI = false;
    }

    /// <summary>
    /// Forces the layout to rebuild at once, then waits for the end of the frame; nothing runs
    /// after the yield.
    /// </summary>
    IEnumerator UpdateLayout(RectTransform rect)
    {
        //刷新布局
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        yield return new WaitForEndOfFrame();
    }

    private void ShowResult()
    {
        float delay = 0;

        //赋值排名情况
        List<DinosaurControllerBase> list = new List<DinosaurControllerBase>(GameMgr.Instance.dinosourList);
        // Sorts a copy by score, highest first, so the order of GameMgr's list is left alone.
        // Scores 50 (player), 80, 30 sort to 80, 50, 30, giving selfRank 2.
        list.Sort((a, b) => b.ScoreCount.CompareTo(a.ScoreCount));
        for (int i = 0; i < list.Count; i++)
        {
            // ctlId 0 marks the player's own dinosaur.
            if (list[i].infoData.ctlId == 0)
            {
                selfRank = i + 1;
            }
            rankItems[i].Init(list[i], i + 1);
        }
        // SetData must come after the ranking loop because it reads selfRank.
        SetData();

        // The key is built from the rank, for example rank 2 gives "zi-2m", and LanguageData maps
        // it to the sprite name.
        string sprId = string.Format("zi-{0}m", selfRank);
        string key = SingletonBase<LanguageData>.Instance.GetText(sprId);
        Debug.Log(sprId + "  " + key);
        imgWin.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, key);

        // Ranks 1 to 3 share one background and every lower rank uses the other.
        if (selfRank < 4)
        {
            imgWinBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.IO, "bg-dym");
        }
        else
        {
            imgWinBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.IO, "bg-dsm");
        }
        // After 3.2 s the bonus rows and model give way to the leaderboard. Each row slides 1200
        // units along x from where it stands. The shared delay makes the durations grow: 0.4,
        // 0.55, 0.7 s and so on.
        TimerMgr.StartSimpletTimer(3.2f, () =>
        {
            for (int i = 0; i < coinAddItemList.Count; i++)
            {
                coinAddItemList[i].gameObject.SetActive(false);
            }
            imgModel.gameObject.SetActive(false);
            showDinasour.gameObject.SetActive(false);
            rankItemContent.gameObject.SetActive(true);
            lotteryBtnGo.SetActive(true);
            StartCoroutine(UpdateLayout(rankItemContent.GetComponent<RectTransform>()));
            //设置排行榜出现的动画
            for (int i = 0; i < rankItems.Count; i++)
            {
                rankItems[i].transform.DOLocalMoveX(rankItems[i].transform.localPosition.x + 1200, 0.4f + delay);
                delay += 0.15f;
            }
        });


        // With a double-reward ad the ad button and its timeline are used; otherwise the big
        // continue button and the no-ad timeline are used.
        bool hasAvailableAD = MonoSingletonBase<AdManager>.Instance.IsEanble(AdType.DoubleReward);
        doubleRewardBtnGo.SetActive(hasAvailableAD);
        continueBigBtnGO.SetActive(!hasAvailableAD);
        if (hasAvailableAD)
        {
            playableDirector.Play(adPlayalble);
        }
        else
        {
            playableDirector.Play(noAdPlayable);
        }

        // Runs only after SetData has read this round's counts.
        GameMgr.Instance.ResetGame();
    }

    /// <summary>
    /// coinScale starts at 1 and gains 0.5 for a new record, 0.5 at max level, plus the destroy
    /// bonus. For example, 100 coins with all three and a bonus of 0.2 give a scale of 2.2, so 220
    /// coins; the int cast drops any fraction.
    /// </summary>
    private void SetData()
    {
        ResetBoolArr(addCoinTriggerArr);

        PlayerInfoParam param = SingletonBase<PlayerData>.Instance.playerData.playerInfo;
        float coinScale = 1;
        int scoreCount = CharacterMgr.Instance.ScoreCount;

        // Strictly greater: matching the old high score is not a record.
        if (CharacterMgr.Instance.ScoreCount > param.highScore)
        {
            param.highScore = CharacterMgr.Instance.ScoreCount;
            isHighScore = true;
            coinScale += 0.5f;
            addCoinTriggerArr[(int)AddCoinType.NewRecord] = true;
        }
        else
        {
            isHighScore = false;
        }

        scoreTxt.text = scoreCount.ToString();
        // Only displays the stored score multiplier; the score added below is not scaled by it.
        scoreScaleTxt.text = "X" + param.scoreScale;
        param.score += scoreCount;
        addScore = scoreCount;

        int coinCount = CharacterMgr.Instance.CoinCount;

        //到达最大等级 奖励50%
        if (CharacterMgr.Instance.dinosaurMove.level >= SingletonBase<DinosaurLevelData>.Instance.GetMaxLevel())
        {
            coinScale += 0.5f;
            addCoinTriggerArr[(int)AddCoinType.Biggest] = true;
        }

        // The bonus row for destroying is shown only when this fraction is above zero.
        float destroyCoin = DataProperyTool.GetDestoryAddCoin(CharacterMgr.Instance.DestroyCount);
        coinScale += destroyCoin;

        if (destroyCoin > 0)
        {
            addCoinTriggerArr[(int)AddCoinType.Destory] = true;
        }

        coinCount = (int)(coinCount * coinScale);
        addCoin = coinCount;
        param.coin += coinCount;
        coinTxt.text = coinCount.ToString();

        // Kept for SetCoinAddItem, which builds the destroy row text later.
        destroyCount = CharacterMgr.Instance.DestroyCount;

        param.play++;

        if (CharacterMgr.Instance.DestroyCount > param.roundDestroy)
        {
            param.roundDestroy = CharacterMgr.Instance.DestroyCount;
        }
        param.allDestroy += CharacterMgr.Instance.DestroyCount;
        Debug.Log("本回合摧毁物体数量:" + CharacterMgr.Instance.DestroyCount);

        // Only first place counts as a win. Any other rank resets the win streak and extends the
        // fail streak, and the event value is sent with a "+" or "-" prefix.
        if (selfRank == 1)
        {
            param.continueWin++;
            param.continueFail = 0;
            CollectInfoEvent.SendEvent(CollectEventType.Game_ConsecutiveWin,"count","+"+param.continueWin);
        }
        else
        {
            param.continueFail++;
            param.continueWin = 0;
            CollectInfoEvent.SendEvent(CollectEventType.Game_ConsecutiveWin,"count","-"+param.continueFail);
        }
        CollectInfoEvent.SendEvent(CollectEventType.Game_Ranking,"Rank",selfRank.ToString());
    }

    /// <summary>
    /// 展示各种加成
    /// </summary>
    public void ShowCoinAddItem()
    {
        // Rows are matched to bonuses by enum index, so coinAddItemList needs at least three
        // entries.
        List<CoinAddItem> showList = new List<CoinAddItem>();
        for (int i = 0; i < addCoinTriggerArr.Length; i++)
        {
            CoinAddItem coinAddItem = coinAddItemList[i];
            if (addCoinTriggerArr[i])
            {
                SetCoinAddItem(coinAddItem, (AddCoinType)i);
                coinAddItem.gameObject.SetActive(true);
                showList.Add(coinAddItem);
            }
            else
            {
                coinAddItem.gameObject.SetActive(false);
            }
        }

        // Earned rows stack 100 units apart and slide in from x = 1500, each starting 0.2 s after
        // the one before. Two rows land at y 0 and -100, with delays 0 and 0.2 s.
        for (int i = 0; i < showList.Count; i++)
        {
            CoinAddItem item = showList[i];
            item.transform.localPosition = new Vector3(1500, -i * 100, 0);
            item.transform.DOLocalMove(new Vector3(0, -i * 100, 0), 0.3f).SetDelay(i * 0.2f);
        }

    }

    private void SetCoinAddItem(CoinAddItem item, AddCoinType addType)
    {
        switch (addType)
        {
            case AddCoinType.Biggest:
                item.SetData(SingletonBase<LanguageData>.Instance.GetText("EndBiggest"));
                break;
            case AddCoinType.NewRecord:
                item.SetData(SingletonBase<LanguageData>.Instance.GetText("EndNewRecord"));
                break;
            case AddCoinType.Destory:
                // The rate shown is the full multiplier for destroying, so a bonus of 0.2 shows
                // 1.2; the text gets the count and the rate as its two format arguments.
                float rate = 1 + DataProperyTool.GetDestoryAddCoin(destroyCount);
                item.SetData(string.Format(SingletonBase<LanguageData>.Instance.GetText("EndDestory"), destroyCount, rate));
                break;
        }
    }

    public void ShowHighScoreAnimation()
    {
        // Plays only when SetData found a new record this round; the badge pops to scale 2 in 0.15
        // s, then settles back in 0.5 s.
        if (isHighScore == false)
            return;

        imgHighScore.gameObject.SetActive(true);
        Transform imgTran = imgHighScore.transform;
        Sequence s = DOTween.Sequence();
        s.Append(imgTran.DOScale(2, 0.15f));
        s.Append(imgTran.DOScale(Vector3.one, 0.5f));
    }

    public void PlayeCoinAnimation()
    {
        int count = 8;
        float distanceRange = 80;
        // Eight pooled coin images start around a point 160 units above the coin icon, each offset
        // randomly by up to 80 on both axes.
        Vector3 startPos = coinImgTranform.localPosition + Vector3.up * 160;
        for (int i = 0; i < count; i++)
        {
            Transform coinTran = pool.Spawn("CoinImg");
            coinTran.SetParent(coinImgTranform.parent);
            coinTran.SetAsFirstSibling();
            Vector3 pos = startPos + new Vector3(UnityEngine.Random.Range(-distanceRange, distanceRange),
            UnityEngine.Random.Range(-distanceRange, distanceRange));
            coinTran.localPosition = pos;
            coinTran.localScale = Vector3.zero;
            Sequence s = DOTween.Sequence();
            // Each coin grows over 0.2 to 0.5 s and then flies to the icon in 0.4 s, so the
            // longest flight takes 0.9 s. The 0.9 s delay in PlayCoinScaleAnimation is timed to
            // that.
            s.Append(coinTran.DOScale(0.8f, Random.Range(0.2f, 0.5f)));
            s.Append(coinTran.DOMove(coinImgTranform.position, 0.4f));
            s.OnComplete(() =>
            {
                // Reparenting puts the coin back under the pool object, after it had been moved
                // under the icon's parent for display.
                pool.Despawn(coinTran);
                coinTran.SetParent(pool.transform);
            }
            );

            // Called once per coin inside the loop, so eight overlapping pulse sequences start on
            // the icon.
            PlayCoinScaleAnimation();
        }
    }

    /// <summary>
    /// 金币飞行UI播放完毕后 调用
    /// </summary>
    void PlayCoinScaleAnimation()
    {
        Sequence s = DOTween.Sequence();
        s.Append(coinImgTranform.DOScale(1.6f, 0.1f).SetDelay(0.9f));
        s.Append(coinImgTranform.DOScale(1f, 0.2f));
    }

    public void OnDoubleClickAward()
    {
        AudioManager.Instance.PlaySound(SoundName.Click);
        //双倍积分次数统计
        CollectInfoEvent.SendEvent(CollectEventType.AD_ExtraReward);
        
        MonoSingletonBase<ADInterface>.Instance.SendADVideoEvent(ADType.RewardVideoAD,ADSpot.DoubleReward,DoubleClickAwardCallback);
        // The timeline stops as soon as the ad is requested, before its result is known.
        playableDirector.Stop();
    }

    void DoubleClickAwardCallback(bool isSuccess)
    {
        if (isSuccess == false)
            return;
        doubleRewardBtnGo.SetActive(false);
        continueSmallBtnGO.SetActive(false);
        continueBigBtnGO.SetActive(true);
        // addCoin was already stored by SetData, so adding it again doubles the round's coins.
        // With 220 coins the store gains another 220, and the label counts from 0 up to 440 over
        // 0.8 s.
        SingletonBase<PlayerData>.Instance.playerData.playerInfo.coin += addCoin;
        AddCoinEffect.Instance.PlayCoinAdd(addCoin);
        DOTween.To(value => coinTxt.text = ((int)value).ToString(), 0, addCoin * 2, 0.8f);
        Sequence s = DOTween.Sequence();
        s.Append(coinTxt.transform.DOScale(2, 0.1f));
        s.Append(coinTxt.transform.DOScale(1, 0.2f));
        CollectInfoEvent.SendEvent(CollectEventType.RewardVideoAD,ADSpot.DoubleReward.ToString(),"success");
    }
}
