/*
 * Presents a newly unlocked dinosaur. Show with an int id loads and animates the model, turns fog
 * off, raises shadow quality and disables the follow camera, and Hide restores those three and
 * hides the delayed overlays. Timers reveal the decorations and enable the continue action after
 * one second. Whether a coin-reward ad is offered decides which continue buttons appear, and a
 * successful reward switches them to the big continue button.
 */
using UnityEngine;

public class NewDinosaurPanel : BasePanel
{
    public ShowDinosaurModel showDinasour;
    public UnityEngine.UI.RawImage rawImage;
    public UnityEngine.UI.Image imgContinue;
    public GameObject imgCaiDai;
    public GameObject coinRewadBtnGo;
    public GameObject continueBigBtnGo;
    public GameObject continueSmallBtnGo;
    /// <summary>
    /// Stays false until one second after Show, so an early tap on continue is ignored.
    /// </summary>
    bool canContinue;


    public override void Init()
    {
        base.Init();
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
        imgContinue.gameObject.SetActive(false);
        imgCaiDai.SetActive(false);
        GameMgr.Instance.SetDefaultShadowQuality();
        CameraFollow.Instance.gameObject.SetActive(true);
        RenderSettings.fog = true;
    }

    public override void Show(object param)
    {
        base.Show(param);
        // Without an id the panel is shown but nothing is loaded or changed.
        if (param == null)
        {
            return;
        }
        RenderSettings.fog = false;
        canContinue = false;
        // The parameter must be a boxed int, because any other type throws on this cast.
        int id = (int)param;
        GameMgr.Instance.SetHighShadowQuality();
        showDinasour.LoadModel(id);
        showDinasour.animatorMgr.Yell();
        TimerMgr.StartSimpletTimer(1f, () =>
        {
            imgContinue.gameObject.SetActive(true);
            canContinue = true;
        });
        TimerMgr.StartSimpletTimer(0.45f, () =>
        {
            imgCaiDai.SetActive(true);
        });
        CameraFollow.Instance.gameObject.SetActive(false);
        var active = AdManager.Instance.IsEanble(AdType.CoinReward);
        coinRewadBtnGo.SetActive(active);
        continueBigBtnGo.SetActive(!active);
        continueSmallBtnGo.SetActive(true);
        // Without the ad, the big continue button shows at once and the small one disappears after
        // 2.5 seconds.
        if (!active)
            TimerMgr.StartSimpletTimer(2.5f, () =>
        {
            continueSmallBtnGo.SetActive(false);
        });
        CollectInfoEvent.SendEvent(CollectEventType.Ui_New);
    }

    public void OnContinueClick()
    {
        if (canContinue)
        {
            UIMgr.HidePanel(PanelType.NewDinosaurPanel);
            DinosaurPanel.Instance.PlayUnLockEffect();
        }
    }

    public void CoinRewardClick()
    {
        CollectInfoEvent.SendEvent(CollectEventType.AD_NewCh);
        ADInterface.Instance.SendADVideoEvent(ADType.RewardVideoAD, ADSpot.CoinReward, CoinRewardCallback);
    }

    void CoinRewardCallback(bool isSucess)
    {
        Debug.Log("CoinRewardCallback " + isSucess);
        if (!isSucess)
            return;
        var player = PlayerData.Instance.playerData.playerInfo;
        player.coin += BuildSetting.Instance.coinRewardCount;
        if (CharacterMgr.Instance.CoinChangAction != null)
            CharacterMgr.Instance.CoinChangAction(player.coin);
        AddCoinEffect.Instance.PlayCoinAdd(BuildSetting.Instance.coinRewardCount);
        // After the reward only the big continue button remains, so the reward button cannot be
        // pressed again on this showing.
        coinRewadBtnGo.SetActive(false);
        continueSmallBtnGo.SetActive(false);
        continueBigBtnGo.SetActive(true);
        TopInfoPanel.Instance.RefreshCoin();
        CollectInfoEvent.SendEvent(CollectEventType.RewardVideoAD, ADSpot.CoinReward.ToString(), "success");
    }
}
