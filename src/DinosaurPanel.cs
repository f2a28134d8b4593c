/*
 * Character selection screen. Init builds one DinosaurItem per configured id. Clicking an item
 * highlights it, reloads the preview character and flags the stats that beat the current
 * character. Refresh then decides which action button is visible: selected, select, buy, mission
 * unlock or trial. Buying, unlocking, selecting and trial use all write to the shared PlayerData
 * and then call Refresh. During a trial, dinasourId holds the trial character while realDinasourId
 * keeps the owned choice, which ResetTryUse restores. useId remembers the character in use, so
 * closing can reload it when the player only previewed another.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using System.Collections;

public class DinosaurPanel : BasePanel
{
    /// <summary>
    /// Assigned in Init, so it refers to whichever panel ran Init last.
    /// </summary>
    public static DinosaurPanel Instance;
    /// <summary>
    /// Index 0 is body size, 1 is attack and 2 is move speed, matching the order in which
    /// OnDinosaurItemClick builds its flags; tipsAnimator uses the same indices.
    /// </summary>
    public List<GameObject> tips;
    public List<Animator> tipsAnimator;
    public VerticalLayoutGroup tipsGroup;

    public Transform container;
    public RawImage rawImage;
    public List<DinosaurItem> dinosaurItems = new List<DinosaurItem>();
    private DinosaurItem lastItem;
    private DinosaurItem curItem;
    public Button btnSelect;
    public GameObject btnSelected;
    public Button btnBuy;
    public TextMeshProUGUI textBtnBuy;
    public GameObject conditionObj;
    public Button btnUnLock;
    public TextMeshProUGUI textBtnUnLock;
    public TextMeshProUGUI textUnLockTips;
    public Slider sliderUnLock;
    public TextMeshProUGUI textUnLockProgress;
    public GameObject bg;
    public GameObject tryBtn;
    /// <summary>
    /// The character to reload on close if the previewed item differs from it; set on Show, on a
    /// trial and on select.
    /// </summary>
    private int useId;
    /// <summary>
    /// Handle of the repeating highlight timer, stopped before a new one starts and on Hide.
    /// </summary>
    private long repeatTime;

    public override void Init()
    {
        base.Init();
        Instance = this;
        // Items are created in id-list order, and the one matching the current dinasourId becomes
        // curItem.
        var ids = SingletonBase<SelfAnimalData>.Instance.GetIDList();

        for (int i = 0; i < ids.Count; i++)
        {
            var obj = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("DinosaurItem");
            obj.GetComponent<RectTransform>().SetParent(container);
            DinosaurItem item = obj.GetComponent<DinosaurItem>();
            item.Init(ids[i], this);
            dinosaurItems.Add(item);
            // Ids in the list are strings, so the numeric dinasourId is converted to text before
            // comparing.
            if (ids[i] == SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString())
            {
                curItem = item;
            }
        }
    }

    public void ResetTryUse()
    {
        // Acts only during a trial: it restores the owned id from realDinasourId and reloads that
        // character.
        if (SingletonBase<PlayerData>.Instance.playerData.playerInfo.onTrial)
        {
            SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId = SingletonBase<PlayerData>.Instance.playerData.playerInfo.realDinasourId;
            GameMgr.Instance.ReLoadCharacter(SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId);
        }
    }

    public void OnDinosaurItemClick(DinosaurItem dinosaurItem)
    {
        // Only the clicked item shows its frame; every other frame is hidden.
        for (int i = 0; i < dinosaurItems.Count; i++)
        {
            if (!dinosaurItems[i].Equals(dinosaurItem))
            {
                dinosaurItems[i].ShowFrame(false);
            }
            else
            {
                dinosaurItems[i].ShowFrame(true);
            }
        }
        curItem = dinosaurItem;

        // The comparison flags only the stats where the candidate is strictly better.
        var candidateId = int.Parse(curItem.id);
        // dinasourId holds the trial character while a trial is active; clicking the item already
        // in use yields three false flags, so no tips appear.
        var currentId = SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId;
        List<bool> isShowTips = new List<bool>();
        isShowTips.Add(SingletonBase<SelfAnimalData>.Instance.GetBodySize(candidateId) > SingletonBase<SelfAnimalData>.Instance.GetBodySize(currentId));
        isShowTips.Add(SingletonBase<SelfAnimalData>.Instance.GetAttack(candidateId) > SingletonBase<SelfAnimalData>.Instance.GetAttack(currentId));
        isShowTips.Add(SingletonBase<SelfAnimalData>.Instance.GetMoveSpeed(candidateId) > SingletonBase<SelfAnimalData>.Instance.GetMoveSpeed(currentId));
        float delay = 0;
        // Visibility is set first so the layout rebuild positions only the tips that are shown.
        for (int i = 0; i < isShowTips.Count; i++)
        {
            tips[i].gameObject.SetActive(isShowTips[i]);
        }
        // The rebuild runs before the coroutine's first yield, so it is done before the slide
        // tweens below read localPosition.x.
        StartCoroutine(UpdateLayout(tipsGroup.GetComponent<RectTransform>()));
        for (int i = 0; i < isShowTips.Count; i++)
        {
            if (isShowTips[i])
            {
                // The loop variable is shared across iterations, so it is copied; otherwise every
                // timer closure would see the final value of i.
                int index = i;
                // Each flagged tip slides 290 units right over 0.3 s, starting after its stagger
                // delay.
                tips[i].transform.DOLocalMoveX(tips[i].transform.localPosition.x + 290f, 0.3f, false).SetDelay(delay);
                TimerMgr.StartSimpletTimer(delay, () =>
                {
                    tipsAnimator[index].gameObject.SetActive(true);
                });
                // Each animator stays visible for 0.68 s.
                TimerMgr.StartSimpletTimer(delay + 0.68f, () =>
                {
                    tipsAnimator[index].gameObject.SetActive(false);
                });
                // Example: with body size and move speed flagged but not attack, body starts at 0
                // s and speed at 0.2 s; they hide at 0.68 s and 0.88 s.
                delay += 0.2f;
            }
        }

        // Stopping the previous timer keeps a single replay loop running after repeated clicks.
        TimerMgr.StopTimer(repeatTime);
        // Every 2.2 s the highlights replay, each pass staggered from 0 as the first.
        repeatTime = TimerMgr.StartRepeatTimer(2.2f, 2.2f, int.MaxValue, () =>
        {
            // This is the same captured local as above, so it must be reset to 0 before each
            // replay pass.
            delay = 0;
            for (int i = 0; i < isShowTips.Count; i++)
            {
                if (isShowTips[i])
                {
                    int index = i;
                    TimerMgr.StartSimpletTimer(delay, () =>
                    {
                        tipsAnimator[index].gameObject.SetActive(true);
                    });
                    TimerMgr.StartSimpletTimer(delay + 0.68f, () =>
                    {
                        tipsAnimator[index].gameObject.SetActive(false);
                    });
                    delay += 0.2f;
                }
            }
        }, () =>
        {

        });
        // Refresh runs before the reload so the buttons match the newly clicked item.
        Refresh();
        GameMgr.Instance.ReLoadCharacter(int.Parse(curItem.id));
    }
    /// <summary>
    /// 实时刷新布局
    /// </summary>
    IEnumerator UpdateLayout(RectTransform rect)
    {
        // LayoutRebuilder recomputes the group's child positions immediately instead of waiting
        // for the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        yield return new WaitForEndOfFrame();
    }





    /// <summary>
    /// First hides the selected, select, buy and condition elements, then enables the one that fits
    /// curItem; tryBtn is set in each branch.
    /// </summary>
    public void Refresh()
    {
        btnSelect.gameObject.SetActive(false);
        btnSelected.gameObject.SetActive(false);
        btnBuy.gameObject.SetActive(false);
        conditionObj.gameObject.SetActive(false);

        int id = int.Parse(curItem.id);
        // Any character currently in dinasourId counts as selected, including a trial character.
        if (curItem.id == SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString())
        {
            btnSelected.gameObject.SetActive(true);
            tryBtn.gameObject.SetActive(false);
        }
        else
        {
            bool canUnLock = false;
            UnLockType unLockType = SingletonBase<SelfAnimalData>.Instance.GetUnLockType(id);
            int unLocckValue = SingletonBase<SelfAnimalData>.Instance.GetUnLockValue(id);
            int unLockCurValue = 0;
            // Each mission type reads its matching counter and sets the localised tip text; the
            // coin type reads the balance and sets no tip, and an unmatched type leaves the
            // current value at 0.
            switch (unLockType)
            {
                case UnLockType.Coin:
                    unLockCurValue = SingletonBase<PlayerData>.Instance.playerData.playerInfo.coin;
                    break;
                case UnLockType.RoundDestroy:
                    unLockCurValue = SingletonBase<PlayerData>.Instance.playerData.playerInfo.roundDestroy;
                    textUnLockTips.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionDestorySingle"), unLocckValue);
                    break;
                case UnLockType.Play:
                    unLockCurValue = SingletonBase<PlayerData>.Instance.playerData.playerInfo.play;
                    textUnLockTips.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionGame"), unLocckValue);
                    break;
                case UnLockType.AllDestroy:
                    unLockCurValue = SingletonBase<PlayerData>.Instance.playerData.playerInfo.allDestroy;
                    textUnLockTips.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionDestoryTotal"), unLocckValue);
                    break;
                case UnLockType.Score:
                    unLockCurValue = SingletonBase<PlayerData>.Instance.playerData.playerInfo.highScore;
                    textUnLockTips.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionScore"), unLocckValue);
                    break;
                case UnLockType.Day:
                    unLockCurValue = SingletonBase<PlayerData>.Instance.playerData.playerInfo.enterDays;
                    textUnLockTips.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionLogin"), unLocckValue);
                    break;
            }

            // Example: Score type with highScore 1500 and a requirement of 2000 gives canUnLock
            // false and progress text "1500/2000".
            canUnLock = unLockCurValue >= unLocckValue;
            bool isUnLoick = SingletonBase<PlayerData>.Instance.IsDinosaurUnLock(id);
            textUnLockProgress.text = string.Format("{0}/{1}", unLockCurValue, unLocckValue);


            if (isUnLoick)
            {
                btnSelect.gameObject.SetActive(true);
            }
            else
            {
                // UnLockType.Coin means the character is bought with coins rather than earned
                // through a mission.
                if (unLockType != UnLockType.Coin)
                {
                    // The clamp keeps the slider within 0..1: 1500/2000 fills it to 0.75, and any
                    // surplus stays at 1.
                    sliderUnLock.value = Mathf.Clamp01(unLockCurValue * 1.0f / unLocckValue);
                    conditionObj.gameObject.SetActive(true);
                    btnUnLock.interactable = canUnLock;
                    if (canUnLock)
                    {
                        textBtnUnLock.text = SingletonBase<LanguageData>.Instance.GetText("CanUnLock");
                    }
                    else
                    {
                        textBtnUnLock.text = SingletonBase<LanguageData>.Instance.GetText("CannotUnLock");
                    }
                }
                else
                {
                    //购买
                    btnBuy.interactable = canUnLock;
                    // For coins, canUnLock means the balance covers the price; the button stays
                    // visible but is disabled when the balance is short.
                    if (canUnLock)
                    {
                        textBtnBuy.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("CanBuy"), SingletonBase<SelfAnimalData>.Instance.GetUnLockValue(int.Parse(curItem.id)));
                    }
                    else
                    {
                        textBtnBuy.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("CanNotBuy"), SingletonBase<SelfAnimalData>.Instance.GetUnLockValue(int.Parse(curItem.id)));
                    }
                    btnBuy.gameObject.SetActive(true);
                }
            }

            // The trial is offered only when its ad is enabled and the trial limit has not been
            // reached, and only for characters not yet unlocked.
            if (MonoSingletonBase<AdManager>.Instance.IsEanble(AdType.TryUseDinosaur)
            && !SingletonBase<PlayerData>.Instance.GetTryDinosaurLimit())
            {

                tryBtn.gameObject.SetActive(!isUnLoick);
            }
            else
            {
                tryBtn.gameObject.SetActive(false);
            }
        }
        // Items refresh after the panel state has been updated.
        RefreshAllItem();
    }

    public void RefreshAllItem()
    {
        for (int i = 0; i < dinosaurItems.Count; i++)
        {
            dinosaurItems[i].Refresh();
        }
    }

    public override void Show()
    {
        base.Show();
        GameMgr.Instance.CheckEnterDays();
        // Points curItem at the character in use; if no id matches, curItem keeps its previous
        // value.
        for (int i = 0; i < dinosaurItems.Count; i++)
        {
            if (dinosaurItems[i].id == SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString())
            {
                curItem = dinosaurItems[i];
                break;
            }
        }
        curItem.OnItemClick();
        UIMgr.HidePanel(PanelType.MainMenuPanel);
        Refresh();
        // With From(true) the offset is relative, so the background slides up from 1200 units
        // below its resting position over 0.6 s.
        bg.transform.DOLocalMoveY(-1200, 0.6f).SetEase(Ease.OutSine).From(true);
        // Remembers the character in use at opening so that previews can be undone on close.
        useId = SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId;
        MonoSingletonBase<ADInterface>.Instance.SendADEvent(ADType.SceneVideoAD,
                 ADSpot.DinasourPanel_Show, 30);
        CollectInfoEvent.SendEvent(CollectEventType.UI_Character);
    }

    public override void Hide()
    {
        base.Hide();
        // Stopping the repeat keeps the highlight timers from toggling animators while the panel
        // is hidden.
        TimerMgr.StopTimer(repeatTime);
        UIMgr.ShowPanel(PanelType.MainMenuPanel);
    }

    public void OnCloseBtnClick()
    {
        // Reloads only when the player is looking at a preview rather than the character in use.
        if (int.Parse(curItem.id) != useId)
        {
            GameMgr.Instance.ReLoadCharacter(useId);
        }
        Hide();
        CameraFollow.Instance.SetCamera(CameraType.MainPanel, true);
    }

    public void OnTryBtnClick()
    {
        CollectInfoEvent.SendEvent(CollectEventType.AD_Try, "试用角色ID", curItem.id);
        
        MonoSingletonBase<ADInterface>.Instance.SendADVideoEvent(ADType.RewardVideoAD, 
        ADSpot.TryUseDinosaur, (isSuccess) =>
        {
            if (isSuccess)
            {
                // Only dinasourId changes; realDinasourId still holds the owned character for
                // ResetTryUse.
                SingletonBase<PlayerData>.Instance.playerData.playerInfo.onTrial = true;
                var id = int.Parse(curItem.id);
                GameMgr.Instance.ReLoadCharacter(int.Parse(curItem.id));
                SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId = id;
                // Updating useId makes closing the panel keep the trial character instead of
                // reverting it.
                useId = id;
                Refresh();
                SingletonBase<PlayerData>.Instance.AddTryDinosaurCount();
                CollectInfoEvent.SendEvent(CollectEventType.RewardVideoAD, ADSpot.TryUseDinosaur.ToString(), "success");
            }
        });
    }

    public void OnSelectBtnClick()
    {
        OnSelect(int.Parse(curItem.id));
    }

    private void OnSelect(int id)
    {
        // Records the owned choice and ends any trial.
        SingletonBase<PlayerData>.Instance.playerData.playerInfo.realDinasourId = id;
        SingletonBase<PlayerData>.Instance.playerData.playerInfo.onTrial = false;
        if (int.Parse(curItem.id) != id)
        {
            GameMgr.Instance.ReLoadCharacter(id);
        }
        // dinasourId is written before Refresh so the item shows as selected.
        SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId = id;
        Refresh();
        useId = id;
    }

    /// <summary>
    /// 解锁恐龙
    /// </summary>
    public void OnUnLockBtnClick()
    {
        int id = int.Parse(curItem.id);
        // No currency is spent here; Refresh made this button interactable only once the mission
        // progress was met.
        SingletonBase<PlayerData>.Instance.UnLockDinosaur(id);
        Refresh();
        UIMgr.ShowPanel(PanelType.NewDinosaurPanel, id);
        OnSelect(id);
        // 当玩家解锁角色后发送解锁角色事件
        string name = SingletonBase<SelfAnimalData>.Instance.GetName(id);
        CollectInfoEvent.SendEvent(CollectEventType.Get_Dinosaur, "Name", name);
        // PointsLevel reports the total number of unlocked characters after this unlock.
        CollectInfoEvent.SendEvent(CollectEventType.PointsLevel, "Level", SingletonBase<PlayerData>.Instance.GetUnLockCount().ToString());
    }

    /// <summary>
    /// 购买恐龙
    /// </summary>
    public void OnBuyBtnClick()
    {
        int id = int.Parse(curItem.id);
        // The price is deducted here; Refresh enabled this button only when the balance covered
        // it.
        SingletonBase<PlayerData>.Instance.playerData.playerInfo.coin -= SingletonBase<SelfAnimalData>.Instance.GetUnLockValue(id);
        // Notifies subscribers of the new balance, if any are registered.
        if (CharacterMgr.Instance.CoinChangAction != null) CharacterMgr.Instance.CoinChangAction(SingletonBase<PlayerData>.Instance.playerData.playerInfo.coin);
        SingletonBase<PlayerData>.Instance.UnLockDinosaur(id);
        Refresh();
        UIMgr.ShowPanel(PanelType.NewDinosaurPanel, id);
        OnSelect(id);
        // 当玩家解锁角色后发送解锁角色事件
        string name = SingletonBase<SelfAnimalData>.Instance.GetName(id);
        CollectInfoEvent.SendEvent(CollectEventType.Get_Dinosaur, "Name", name);
        CollectInfoEvent.SendEvent(CollectEventType.PointsLevel, "Level", SingletonBase<PlayerData>.Instance.GetUnLockCount().ToString());
        // Updates the top bar's coin display to the reduced balance.
        TopInfoPanel.Instance.RefreshCoin();
    }

    public void PlayUnLockEffect()
    {
        curItem.PlayUnLockEffect();
        // The top panel's effect starts at the selected item's world position.
        TopInfoPanel.Instance.PlayUnLockEffect(curItem.transform.position);
    }
}
