/*
 * In-game HUD showing coins, score, score multiplier and the play timer, updated through callbacks
 * that it assigns on GameMgr and CharacterMgr. Init and Reset copy the saved player info into the
 * texts and into oldCoinCount and oldScoreCount, which count-up tweens start from. Coin and score
 * changes run at most one counting coroutine each, and a value that arrives mid-animation is kept
 * and replayed when the coroutine ends. Floating "+N" texts and hit-score texts are spawned from
 * the GamePSPool spawn pool and despawned after their animation or timer. StartGameHandle zeroes
 * the counters, and GameOverHandle brings back the settings button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;
using PathologicalGames;

public class TopInfoPanel : BasePanel
{
    /// <summary>
    /// Resting scale that the multiplier and coin texts return to after their bounce tweens.
    /// </summary>
    public const float scale = 0.91f;
    public static TopInfoPanel Instance;

    public TextMeshProUGUI textCoin;
    public TextMeshProUGUI textScore;
    public Text textScoreScale;

    public GameObject btnSetting;
    public GameObject timer;

    public Image imgSecondBg;
    public TextMeshProUGUI textSecond;
    public TextMeshProUGUI textTime;

    public Image imgTimeFill;
    public Image imgTimeBg;

    // 记录铜币数量
    private int oldCoinCount;
    /// <summary>
    /// Score the text shows now, where the next score count-up starts.
    /// </summary>
    private int oldScoreCount;

    private SpawnPool psPool;

    public ParticleSystem effUnLock; //飞的特效
    public GameObject doubleScoreGO;

    /// <summary>
    /// Flies the particle from targetPos to the multiplier text in 1.2 s, then sets the multiplier
    /// to the unlock count in both CharacterMgr and the saved player info, redraws it and bounces
    /// it to 1.3 and back.
    /// </summary>
    public void PlayUnLockEffect(Vector3 targetPos)
    {
        effUnLock.transform.position = targetPos;
        effUnLock.gameObject.SetActive(true);
        effUnLock.transform.DOMove(textScoreScale.transform.position, 1.2f).OnComplete(() =>
        {
            effUnLock.gameObject.SetActive(false);
            CharacterMgr.Instance.ScoreScale = SingletonBase<PlayerData>.Instance.GetUnLockCount();
            SingletonBase<PlayerData>.Instance.playerData.playerInfo.scoreScale = SingletonBase<PlayerData>.Instance.GetUnLockCount();
            textScoreScale.text = "X" + CharacterMgr.Instance.ScoreScale;
            var seq = DOTween.Sequence();
            seq.Append(textScoreScale.transform.DOScale(1.3f, 0.1f));
            seq.Append(textScoreScale.transform.DOScale(scale, 0.3f));
        });
    }

    /// <summary>
    /// Flies the particle to the coin text in 0.18 s, then shows the double-score marker, which
    /// HideDoubleScore hides again.
    /// </summary>
    public void DoubleScoreScaleEffect(Vector3 targetPos)
    {
        effUnLock.transform.position = targetPos;
        effUnLock.gameObject.SetActive(true);
        effUnLock.transform.DOMove(textCoin.transform.position, 0.18f).OnComplete(() =>
        {
            effUnLock.gameObject.SetActive(false);
            doubleScoreGO.SetActive(true);
            var seq = DOTween.Sequence();
            seq.Append(textCoin.transform.DOScale(1.3f, 0.1f));
            seq.Append(textCoin.transform.DOScale(scale, 0.3f));
        });
    }
    public override void Init()
    {
        Instance = this;
        base.Init();
        if (Instance == null)

        {
            Instance = this;
        }

        // The pool is looked up once and reused by the floating-text effects.
        psPool = PoolManager.Pools["GamePSPool"];

        PlayerInfoParam playerInfo = SingletonBase<PlayerData>.Instance.playerData.playerInfo;
        textTime.text = GameMgr.Instance.maxGamePlayTime.ToString();
        textCoin.text = playerInfo.coin.ToString();
        oldCoinCount = playerInfo.coin;
        textScore.text = playerInfo.highScore.ToString();
        oldScoreCount = playerInfo.highScore;
        textScoreScale.text = "X" + playerInfo.scoreScale;
        // Plain assignment replaces any earlier play-time handler on GameMgr.
        GameMgr.Instance.PlayTimeChangeAction = PlayTimeChange;

        BindAction();
    }

    /// <summary>
    /// Assigns the three CharacterMgr callbacks, replacing earlier ones; if CharacterMgr does not
    /// exist yet, nothing is bound and a later call is needed.
    /// </summary>
    public void BindAction()
    {
        if (CharacterMgr.Instance == null)
            return;
        CharacterMgr.Instance.CoinChangAction = CoinChange;
        CharacterMgr.Instance.ScoreChangeAction = ScoreChange;
        CharacterMgr.Instance.ScoreScaleChangeAction = ScoreScaleChange;
    }

    /// <summary>
    /// Clears the callbacks whoever set them.
    /// </summary>
    public void UnbindAction()
    {
        if (CharacterMgr.Instance == null)
            return;
        CharacterMgr.Instance.CoinChangAction = null;
        CharacterMgr.Instance.ScoreChangeAction = null;
        CharacterMgr.Instance.ScoreScaleChangeAction = null;
    }

    /// <summary>
    /// 玩家游玩时间的变化
    /// </summary>
    /// <param name="playTime"></param>
    public void PlayTimeChange(float playTime)
    {
        // Remaining time floored to whole seconds; for example, max 120 and playTime 14.3 give
        // floor(105.7) = 105.
        int leftPlayTime = Mathf.FloorToInt(GameMgr.Instance.maxGamePlayTime - playTime);
        textTime.text = Mathf.FloorToInt(playTime).ToString();
        // Fill is the elapsed share in whole seconds, so 105 left of 120 gives 1 - 105/120 =
        // 0.125.
        imgTimeFill.fillAmount = 1 - (leftPlayTime * 1.0f / GameMgr.Instance.maxGamePlayTime);

        // The sprite swap runs on every call whose floored remaining time is exactly 105, which
        // can be several frames in a row.
        if (leftPlayTime == 105)
        {
            imgTimeBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-daojishi-h");
            imgTimerBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-daojishi-h 1");
        }
        // A new bounce sequence starts on each call while at least 105 seconds remain.
        if (leftPlayTime >= 105)
        {
            var seq = DOTween.Sequence();
            seq.Append(imgTimerBg.transform.DOScale(new Vector3(1.35f, 1.35f, 1), 0.1f));
            seq.Append(imgTimerBg.transform.DOScale(Vector3.one, 0.3f));
        }

        // Example: max 120 and 105 left give 119 - 105 = 14, shown as 00:14; at playTime 0, 119 -
        // 120 = -1, and C# gives -1 / 60 = 0 and -1 % 60 = -1, so the clamp below sets it to 0.
        int seconds = GameMgr.Instance.maxGamePlayTime - 1;
        int countDownMin =  (seconds - leftPlayTime) / 60;
        int countDownleftSecond = (seconds - leftPlayTime) % 60;
        if (countDownMin < 0)
            countDownMin = 0;
        if (countDownleftSecond < 0)
            countDownleftSecond = 0;
        // Both parts are padded to two digits; minutes above 99 keep all their digits.
        textTimer.text = (countDownMin < 10 ? ("0" + countDownMin) : countDownMin.ToString()) + ":" + (countDownleftSecond < 10 ? ("0" + countDownleftSecond) : countDownleftSecond.ToString());
    }

    /// <summary>
    /// 处理游戏开始后的相关逻辑
    /// </summary>
    public void StartGameHandle()
    {
        btnSetting.SetActive(false);
        timer.SetActive(true);

        imgTimeBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-daojishi-hei");
        imgTimerBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-daojishi-hei 1");
        imgTimeFill.fillAmount = 1f;
        textCoin.text = "0";
        oldCoinCount = 0;
        textScore.text = "0";
        oldScoreCount = 0;
        // Clearing the flags lets the first change of the new round start its animation at once.
        isPlayeCoin = false;
        isPlayeScore = false;
        Show();
    }

    /// <summary>
    /// 处理结束的逻辑
    /// </summary>
    public void GameOverHandle()
    {
        textTimer.text = "00:00";
        btnSetting.SetActive(true);
        timer.SetActive(false);
    }

    /// <summary>
    /// 数据重置
    /// </summary>
    public void Reset()
    {
        PlayerInfoParam playerInfo = SingletonBase<PlayerData>.Instance.playerData.playerInfo;
        textTime.text = GameMgr.Instance.maxGamePlayTime.ToString();
        textCoin.text = playerInfo.coin.ToString();
        oldCoinCount = playerInfo.coin;
        textScore.text = playerInfo.highScore.ToString();
        oldScoreCount = playerInfo.highScore;
        textScoreScale.text = "X" + playerInfo.scoreScale;
    }

    /// <summary>
    /// 刷新Coin
    /// </summary>
    public void RefreshCoin()
    {
        // Sets the coin text at once without a tween and moves oldCoinCount so the next count-up
        // starts from the saved value.
        PlayerInfoParam playerInfo = SingletonBase<PlayerData>.Instance.playerData.playerInfo;
        textCoin.text = playerInfo.coin.ToString();
        oldCoinCount = playerInfo.coin;
    }

    public override void Show()
    {
            base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// isPlayeCoin is true while a coin count-up runs, and curCoin holds the newest requested
    /// value.
    /// </summary>
    bool isPlayeCoin = false;
    int curCoin = 0;
    public ParticleSystem coinEff;
    public TextMeshProUGUI textTimer;
    public Image imgTimerBg;

    private void CoinChange(int coinCount)
    {
        // The particle plays on every change, even when the count-up is only queued.
        coinEff.Play();
        curCoin = coinCount;
        // While an animation runs only curCoin is updated, and the running coroutine picks it up
        // when it ends.
        if (!isPlayeCoin)
        {
            StartCoroutine(IEPlayCoinChange(coinCount));
        }
    }
    private IEnumerator IEPlayCoinChange(int coinCount)
    {
        isPlayeCoin = true;
        DOTween.To((value) =>
        {
            textCoin.text = ((int)value).ToString();
        }, oldCoinCount, coinCount, 0.5f);
        // oldCoinCount moves to the target at once, so the check after the wait can tell whether a
        // newer value came in.
        oldCoinCount = coinCount;

        var seq = DOTween.Sequence();
        seq.Append(textCoin.transform.DOScale(1.5f, 0.1f));
        seq.Append(textCoin.transform.DOScale(1.0f, 0.2f));

        // Waits just past the 0.5 s tween so counts do not overlap.
        yield return new WaitForSeconds(0.51f);
        isPlayeCoin = false;

        // Example: changes to 10 and then 15 within 0.5 s animate old→10, store 15, then after the
        // wait call CoinChange(15) to animate 10→15; only the latest pending value is replayed.
        if (curCoin != oldCoinCount)
        {
            CoinChange(curCoin);
        }
    }

    bool isPlayeScore = false;
    int curScore = 0;
    /// <summary>
    /// Same queuing as coins, without the particle.
    /// </summary>
    private void ScoreChange(int scoreCount)
    {
        curScore = scoreCount;
        if (!isPlayeScore)
        {
            StartCoroutine(IEPlayScoreChange(scoreCount));
        }
    }

    private IEnumerator IEPlayScoreChange(int scoreCount)
    {
        isPlayeScore = true;
        DOTween.To((value) =>
        {
            textScore.text = Mathf.FloorToInt(value).ToString();
        }, oldScoreCount, scoreCount, 0.5f);
        oldScoreCount = scoreCount;

        var seq = DOTween.Sequence();
        seq.Append(textScore.transform.DOScale(1.3f, 0.1f));
        seq.Append(textScore.transform.DOScale(1.0f, 0.2f));
        
        yield return new WaitForSeconds(0.51f);
        isPlayeScore = false;

        if (curScore != oldScoreCount)
        {
            ScoreChange(curScore);
        }
    }

    private void ScoreScaleChange(float scoreScale)
    {
        // The multiplier is floored for display, so 2.7 shows as X2.
        textScoreScale.text = "X" + (Mathf.FloorToInt(scoreScale));
        var seq = DOTween.Sequence();
        seq.Append(textScoreScale.transform.DOScale(1.3f, 0.1f));
        seq.Append(textScoreScale.transform.DOScale(scale, 0.3f));
    }

    public void OnSettingPanelBtnClick()
    {
        UIMgr.ShowPanel(PanelType.SettingPanel, null);
        AudioManager.Instance.PlaySound(SoundName.Click);
    }

    /// <summary>
    /// The "+N" text on screen now and the total it shows; both reset when its animation ends.
    /// </summary>
    Text curScoreText = null;
    int showScore = 0;

    /// <summary>
    /// Rises from y 330 to 450, pops to 1.8 scale, holds 1 s, then rises to 620 while fading, about
    /// 1.7 s in all before it is despawned.
    /// </summary>
    IEnumerator IEPlayerCoinMoveEffect(Text scoreText)
    {
        var scoreTextObj = scoreText.transform.parent;

        scoreTextObj.localPosition = new Vector3(0, 330, 0);
        scoreText.color = Color.white;
        scoreTextObj.DOLocalMoveY(450, 0.3f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.3f);
        scoreTextObj.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.1f);
        yield return new WaitForSeconds(0.1f);
        scoreTextObj.DOScale(Vector3.one, 0.2f);

        yield return new WaitForSeconds(1);
        scoreTextObj.DOLocalMoveY(620, 0.3f).SetEase(Ease.Linear);

        DOVirtual.Float(1, 0, 0.3f, (val) => {
            scoreText.color = new Color(1, 1, 1, val);
        });


        yield return new WaitForSeconds(0.3f);

        psPool.Despawn(scoreTextObj);
        curScoreText = null;
        showScore = 0;
    }

    /// <summary>
    /// Calls during one text's lifetime add to the same text, so +5 and then +3 show "+8".
    /// </summary>
    public void PlayCoinAddEffect(int score)
    {
        showScore += score;
        if (curScoreText == null)
        {
            var scoreTransform = psPool.Spawn("ScoreText");
            scoreTransform.SetParent(transform);
            scoreTransform.gameObject.SetActive(true);
            // The spawned prefab needs a child named ScoreText with a Text component.
            curScoreText = scoreTransform.Find("ScoreText").GetComponent<Text>();

            StartCoroutine(IEPlayerCoinMoveEffect(curScoreText));
        }
        curScoreText.text = "+" + showScore;
    }

    /// <summary>
    /// The hit-score text currently shown, reused while it stays active.
    /// </summary>
    Transform scoreTransform;
    long hitScoreTimer;

    public void PlayHitScore(DinosaurControllerBase dinosour, int score)
    {
        // A new text is spawned when none exists or the last one was hidden by the timer.
        if (scoreTransform == null || scoreTransform.gameObject.activeInHierarchy == false)
        {
            scoreTransform = psPool.Spawn("HitScoreText");
            scoreTransform.SetParent(transform);
            scoreTransform.gameObject.SetActive(true);
            scoreTransform.GetComponent<HitScoreText>().SetData(dinosour, score);

            // A negative score opens ContractPanel as long as PlayerPrefs has no IsFirstDamaged
            // key.
            if (score < 0 && !PlayerPrefs.HasKey("IsFirstDamaged"))
            {
                UIMgr.ShowPanel(PanelType.ContractPanel, null);

            }
        }
        else
        {
            var _hitScoreTx = scoreTransform.GetComponent<HitScoreText>();
            // Merging parses the shown text, so it must stay a plain integer; for example, "-20"
            // plus a hit of 5 shows -15.
            int oldScore = int.Parse(_hitScoreTx.scoreTxt.text);
            score += oldScore;
            _hitScoreTx.UpdateData(score);
            if (score < 0 && !PlayerPrefs.HasKey("IsFirstDamaged"))
            {
                UIMgr.ShowPanel(PanelType.ContractPanel, null);
            }
        }
        // Zero means no timer has been started yet.
        if (hitScoreTimer > 0)
        {
            TimerMgr.StopTimer(hitScoreTimer);
        }
        // Each hit restarts the 0.8 s timer, so the text disappears 0.8 s after the last hit;
        // hiding it first makes the next call spawn a fresh one.
        hitScoreTimer = TimerMgr.StartSimpletTimer(0.8f, () =>
        {
            scoreTransform.gameObject.SetActive(false);
            psPool.Despawn(scoreTransform);
        });
    }
    private void DiaplayContractPanel()
    {
    }

    #region DoubleScorePanel的控制

    public void ShowDoubleScore()
    {
    }

    /// <summary>
    /// Hides the double-score marker and redraws the multiplier from CharacterMgr.
    /// </summary>
    public void HideDoubleScore()
    {
        doubleScoreGO.SetActive(false);

        textScoreScale.text = "X" + CharacterMgr.Instance.ScoreScale;
    }
    #endregion
}
