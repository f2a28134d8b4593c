/*
 * Runs the main menu: each Show rebuilds the ad buttons and the double-range indicator from
 * AdManager, PlayerData and GameMgr, and each navigation handler hides the panel before opening
 * the next screen or starting play. The two reward-video handlers change state only inside
 * callbacks that report success. The name field is loaded from the saved nickname on Init and
 * written back only after it passes validation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPanel : BasePanel
{
    public GameObject light;
    public GameObject selectDinosaurRedDot;
    public GameObject coinGiftBtnGO;
    public GameObject coinDoubleRangeBtnGO;
    public GameObject coinDoubleRangeActiveGO;
    public InputField inputName;
	public override void Init()
	{
        base.Init();
        TrackPointMgr.Instance.RegistTrackPoint(selectDinosaurRedDot, TrackPointType.DinosaurRoot, TrackPointType.DinosaurRoot);
        inputName.text = PlayerData.Instance.playerData.playerInfo.nickName;
    }

	public override void Show()
    {
        base.Show();
        // Visible only while the gift ad is enabled and the gift limit is not reached;
        // CoinGiftCallback runs this same test again after each reward.
        coinGiftBtnGO.SetActive(AdManager.Instance.IsEanble(AdType.CoinGift) && !PlayerData.Instance.GetCoinGiftLimit());
        ADInterface.Instance.SendADEvent(ADType.CPAD, ADSpot.MainPanel_Show);
        coinDoubleRangeBtnGO.SetActive(AdManager.Instance.IsEanble(AdType.CoinRange));
        coinDoubleRangeActiveGO.SetActive(GameMgr.Instance.isDoubleRangeCoinRadius);
        CollectInfoEvent.SendEvent(CollectEventType.UI_Main);
        LotteryPanel.Instance.isLocateMainUI = true;
    }

	public override void Hide()
    {
        base.Hide();
    }

    public void OnDinosaurBtnClick()
    {
        Hide();
        UIMgr.ShowPanel(PanelType.DinosaurPanel);
        CameraFollow.Instance.SetCamera(CameraType.Select);
        CameraFollow.Instance.StartFollow();
        AudioManager.Instance.PlaySound(SoundName.Click);
    }

    public void OnSpinClick()
    {
        Hide();
        UIMgr.ShowPanel(PanelType.LotteryPanel);
        AudioManager.Instance.PlaySound(SoundName.Click);
    }

    public void OnStartBtnClick()
    {
        Hide();
        UIMgr.HidePanel(PanelType.TopInfoPanel);
        GameMgr.Instance.InitNPCData();
        GameMgr.Instance.StartGame();
        AudioManager.Instance.PlaySound(SoundName.Click);

        var id = PlayerData.Instance.playerData.playerInfo.dinasourId;
        // The tracked name is the animal's name followed by the last decimal digit of the id, so
        // for id 23 it is GetName(23) plus "3".
        var name = SelfAnimalData.Instance.GetName(id) + (id % 10).ToString();
        CollectInfoEvent.SendEvent(CollectEventType.Use_Dinosaur, "Name", name);
    }

    public void CoinGiftBtnClick()
    {
        CollectInfoEvent.SendEvent(CollectEventType.AD_GetCoin);
        ADInterface.Instance.SendADVideoEvent(ADType.RewardVideoAD, ADSpot.CoinGift, CoinGiftCallback);
    }

    void CoinGiftCallback(bool isSucess)
    {
        Debug.Log("CoinGiftCallback " + isSucess);
        // A false result returns before any coins are granted.
        if (!isSucess)
            return;
        var player = PlayerData.Instance.playerData.playerInfo;
        player.coin += BuildSetting.Instance.coinGiftCount;
        // The coin-change listener is optional, so it is called with the new total only when one
        // is attached.
        if (CharacterMgr.Instance.CoinChangAction != null)
            CharacterMgr.Instance.CoinChangAction(player.coin);
        AddCoinEffect.Instance.PlayCoinAdd(BuildSetting.Instance.coinGiftCount);
        // Counting the gift before the visibility test hides the button as soon as this reward
        // reaches the limit.
        PlayerData.Instance.AddCoinGiftCount();
        coinGiftBtnGO.SetActive(AdManager.Instance.IsEanble(AdType.CoinGift) && !PlayerData.Instance.GetCoinGiftLimit());
        CollectInfoEvent.SendEvent(CollectEventType.RewardVideoAD, ADSpot.CoinGift.ToString(), "success");
        AudioManager.Instance.PlaySound(SoundName.Coin);
    }

    public void CoinDoubleRangeOnClick()
    {
        // Once the flag is set, a second tap does nothing and no further video is requested.
        if (GameMgr.Instance.isDoubleRangeCoinRadius)
            return;
        CollectInfoEvent.SendEvent(CollectEventType.AD_BeginEffect);

        ADInterface.Instance.SendADVideoEvent(ADType.RewardVideoAD, ADSpot.CoinRange, (isSuccess) => 
        {
            if (!isSuccess)
                return;
            // The flag is set only in the success callback, so a failed video leaves the coin
            // range and the button unchanged.
            GameMgr.Instance.isDoubleRangeCoinRadius = true;
            coinDoubleRangeActiveGO.SetActive(GameMgr.Instance.isDoubleRangeCoinRadius);
            CharacterMgr.Instance.CheckDoubleRangeCoinEff();
            CollectInfoEvent.SendEvent(CollectEventType.RewardVideoAD, ADSpot.CoinRange.ToString(), "success");
        });
    }

    public void OnNameEndEditChanged()
	{
        string inputString = inputName.text;
        Debug.Log("OnNameEndEditChanged " + inputString);
        // The checks run in order: empty, then too long, then sensitive words. The first failure
        // shows its tip and puts the saved nickname back in the field, so a rejected edit never
        // reaches PlayerData.
        if (string.IsNullOrEmpty(inputString))
        {   // 输入为空
            TipsTool.Instance.ShowTip(LanguageData.Instance.GetText("NameEmpty"));
            inputName.text = PlayerData.Instance.playerData.playerInfo.nickName;
        }
        else if (inputString.Length > 14)
        {   // 输入字符过长
            // Reached at 15 or more UTF-16 characters, while exactly 14 is accepted.
            TipsTool.Instance.ShowTip(LanguageData.Instance.GetText("NameTooLong"));
            inputName.text = PlayerData.Instance.playerData.playerInfo.nickName;
        }
        else if (!SensitiveWordData.Instance.isVaild(inputString))
        {   // 包含敏感字符
            TipsTool.Instance.ShowTip(LanguageData.Instance.GetText("NameSensitive"));
            inputName.text = PlayerData.Instance.playerData.playerInfo.nickName;
        }
        else
        {   // 合法
            PlayerData.Instance.playerData.playerInfo.nickName = inputName.text;
            PlayerData.Instance.SaveData();
        }
    }

}
