/*
 * Runs an eight-sector prize wheel: the first spin is free, and later ones need a rewarded video.
 * Spin picks a sector from cumulative weights and rotates the wheel to it over 8 seconds.
 * onSpinComplete then grants coins, an attack boost, a hero, only a tip, or a start-of-match
 * damage prop, which GameUIPanel reads from the AddPropByLottery preference. On close, the coin
 * total from opening is compared with the latest refresh to decide whether to notify the
 * character.
 */
using DG.Tweening;
using TMPro;

using UnityEngine;

public class LotteryPanel : BasePanel
{
    public const float Defaultscale = 1f;
    public static LotteryPanel Instance;
    public TextMeshProUGUI textcoin;
    public GameObject freeBtns;
    public GameObject videoBtns;
    public GameObject againVideobtns;


    public GameObject lottery;
    public bool isLocateMainUI = true;
    private int oldCoinCount;
    /// <summary>
    /// Reward for each sector in order: 500 coins, attack, tip only, prop, 1000 coins, attack,
    /// hero, prop.
    /// </summary>
    int[] types = { 0, 1, 2, 3, 4, 1, 5, 3 };
    /// <summary>
    /// Cumulative thresholds: a roll below chance[i] and at or above the previous entry selects
    /// sector i.
    /// </summary>
    int[] chance = { 20, 40, 60, 80, 100, 120, 140, 160 };

    private int currentCoin;

    public override void Init()
    {
        Instance = this;
        base.Init();
        if(Instance == null)
        {
            Instance = this;
        }
        RefreshCoin();
    }

    public override void Show()
    {
        base.Show();
        UIMgr.HidePanel(PanelType.TopInfoPanel);
        RefreshCoin();
        RecordFirstCoins();
        // LotteryUsed is saved on the first spin, so only the video button is offered after that.
        if (!PlayerPrefs.GetInt("LotteryUsed", 0).Equals(1))
        {
            ShowButtons(true, false, false);
        }
        else
        {
            ShowButtons(false, true, false);
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void Spin(bool isFree)
    {
        AudioManager.Instance.PlaySound(SoundName.Click);
        if(!isFree)
        {
            // A successful rewarded video re-enters Spin as a free spin; a failed one leaves the
            // buttons as they were.
            ADInterface.Instance.SendADVideoEvent(ADType.RewardVideoAD, ADSpot.UseLottery, (bool result) =>
            {
                if (result)
                {
                     Spin(true);
                }
            });
            return;
        }

        PlayerPrefs.SetInt("LotteryUsed", 1);
        ShowButtons(false, false, false);

        // The range is 0–160 inclusive: 0–19 picks sector 0, 20–39 picks sector 1, and so on up to
        // 140–159 for sector 7. A roll of 160 meets no threshold and keeps sector 0, so sector 0
        // gets 21 of the 161 values.
        int randomValue = Random.Range(0, 161);
        int targetIndex = 0;
        for (int i = 0; i < chance.Length; i++)
        {
            if (randomValue < chance[i])
            {
                targetIndex = i;
                break;
            }
        }

        float perAngle = 360f / types.Length;
        // Aims at the sector centre, e.g. index 3 of eight (45°) ends at -157.5°, then 2520°
        // more (seven whole turns) gives the spin its turns.
        var endangle = -1f * (perAngle * targetIndex + perAngle / 2f);

        float zangle = endangle - 2520f;

        // FastBeyond360 makes DOTween turn through the full angle instead of the shortest path.
        // The again-video button appears only after the reward has been applied.
        lottery.transform.DORotate(Vector3.forward * zangle, 8, RotateMode.FastBeyond360).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            onSpinComplete(targetIndex);
            ShowButtons(false, false, true);
        });
    }

    private void onSpinComplete(int index)
    {
        switch (types[index])
        {
            case 0:
                AddCoin(500);
                break;
            case 1:
                AddAttack();
                break;
            case 2:
                TipsTool.Instance.ShowTip("谢谢惠顾");
                break;
            case 3:
                GetRandomProp();
                break;
            case 4:
                AddCoin(1000);
                break;
            case 5:
                GetRandomHero();
                break;
        }
    }

    void GetRandomHero()
    {
        // Picks a hero index from 2 to 12. An already unlocked hero is turned into coins by
        // rounding its unlock cost up to a tier: 3000 becomes 3500 and 6000 becomes 7777. Costs
        // above 8000 are paid as they are.
        int heroIndex = Random.Range(2, 13);
        if (!PlayerData.Instance.IsDinosaurUnLock(heroIndex))
        {
            PlayerData.Instance.UnLockDinosaur(heroIndex);
            string nameKey = SelfAnimalData.Instance.GetName(heroIndex);
            string name = LanguageData.Instance.GetText(nameKey);
            Debug.LogError("heroName " + name);
            TipsTool.Instance.ShowTip("已获得一个新角色:" + name);
        }
        else
        {
            int coins = SelfAnimalData.Instance.GetUnLockValue(heroIndex);
            if (coins <= 2000)
            {
                coins = 2000;
            }
            else if (coins <= 3500)
            {
                coins = 3500;
            }
            else if (coins <= 4000)
            {
                coins = 4000;
            }
            else if (coins <= 5000)
            {
                coins = 5000;
            }
            else if (coins <= 8000)
            {
                coins = 7777;
            }
            AddCoin(coins);
        }
    }

    void GetRandomProp()
    {
        PlayerPrefs.SetInt("AddPropByLottery", 1);
        TipsTool.Instance.ShowTip("开局可随机获取一个伤害型道具");
    }

    void AddAttack()
    {
        // Uses the same player lookup as GameUIPanel.GetRandomProp, and the boost passes the
        // current attack value to AddAttack.
        DinosaurMove dinosourController = FindObjectOfType<DinosaurMove>();
        if (FindObjectsOfType<DinosaurMove>().Length > 1)
        {
            for (int i = 0; i < FindObjectsOfType<DinosaurMove>().Length; i++)
            {
                if (FindObjectsOfType<DinosaurMove>()[i].GetComponent<CharacterMgr>())
                {
                    dinosourController = FindObjectsOfType<DinosaurMove>()[i];
                    break;
                }
            }
        }
        if (dinosourController == null)
        {
            TipsTool.Instance.ShowTip("攻击力增加失败");
            return;
        }
        dinosourController.AddAttack(dinosourController.attack);
        TipsTool.Instance.ShowTip("玩家人物攻击力已增加完毕");
    }

    void AddCoin(int coinCount)
    {
        // RefreshCoin also moves oldCoinCount to the new total, and CloseClick compares it with
        // the total recorded when the panel opened.
        PlayerData.Instance.playerData.playerInfo.coin += coinCount;
        AddCoinEffect.Instance.PlayCoinAdd(coinCount);
        AudioManager.Instance.PlaySound(SoundName.Coin);
        RefreshCoin();
    }

    public void CloseClick()
    {
        AudioManager.Instance.PlaySound(SoundName.Click);
        Hide();
        UIMgr.ShowPanel(PanelType.TopInfoPanel);
        // From the results the wheel opened over them, so they are still showing as they were.
        if (isLocateMainUI)
        {
            UIMgr.ShowPanel(PanelType.MainMenuPanel);
        }
        // The character is told the new total only when coins changed during this visit.
        if (currentCoin != oldCoinCount)
        {
            PlayerInfoParam playerInfo = PlayerData.Instance.playerData.playerInfo;
            CharacterMgr.Instance.CoinChangAction(playerInfo.coin);
        }
    }

    void RefreshCoin()
    {
        PlayerInfoParam playerInfo = PlayerData.Instance.playerData.playerInfo;
        textcoin.SetText(playerInfo.coin.ToString());
        oldCoinCount = playerInfo.coin;
    }


    void RecordFirstCoins()
    {
        PlayerInfoParam playerInfo = PlayerData.Instance.playerData.playerInfo;
        textcoin.SetText(playerInfo.coin.ToString());
        currentCoin = playerInfo.coin;
    }

    private void ShowButtons(bool showFree, bool showVideo, bool showAgainVideo)
    {
        freeBtns.SetActive(showFree);
        videoBtns.SetActive(showVideo);
        againVideobtns.SetActive(showAgainVideo);
    }
}
