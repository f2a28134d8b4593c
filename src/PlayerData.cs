/*
 * Keeps the player's progress as one JSON document. Init loads it, or starts from defaults when
 * nothing is stored, and SaveData serializes the whole object back. In between, callers change
 * playerData directly or through helpers for unlocked dinosaurs, the one-time starting coin,
 * sign-in state and two per-day counters. None of these helpers saves, so changes persist only
 * when SaveData is called.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData : IJsonData<PlayerData> {
    public PlayerDataParam playerData;

    public override void Init() {
        string json = InitData("GameData", true,true);
        if (string.IsNullOrEmpty(json) == false) {
            playerData = JsonConvert.DeserializeObject<PlayerDataParam>(json);
        }
        else {
            playerData = new PlayerDataParam();
        }

        // An empty unlock list gets dinosaur 1, and realDinasourId is set to 1 through the
        // singleton, so the list is never empty after Init.
        if (playerData.playerInfo.unLockDinasours.Count < 1)
        {
            UnLockDinosaur(1);
            SingletonBase<PlayerData>.Instance.playerData.playerInfo.realDinasourId = 1;
        }
        // With this build flag, every id in the SelfAnimalData table is unlocked. UnLockDinosaur
        // skips ids already present, so running Init again adds no duplicates.
        if (BuildSetting.Instance.IsUnDinosaur)
        {
            List<string> dinoArr = SingletonBase<SelfAnimalData>.Instance.GetIDList();
            for (int i = 0; i < dinoArr.Count; i++)
            {
                UnLockDinosaur(int.Parse(dinoArr[i]));
            }
        }
    }
    public void SaveData()
    {
        string json = JsonConvert.SerializeObject(playerData);
        base.SaveData(json);
    }

    /// <summary>
    /// Keeps the list free of duplicates, so GetUnLockCount counts distinct ids.
    /// </summary>
    public void UnLockDinosaur(int id)
    {
        if (playerData.playerInfo.unLockDinasours.Contains(id) == false)
        {
            playerData.playerInfo.unLockDinasours.Add(id);
        }
    }

    public bool IsDinosaurUnLock(int id)
    {
        return playerData.playerInfo.unLockDinasours.Contains(id);
    }

    public int GetUnLockCount()
    {
        return playerData.playerInfo.unLockDinasours.Count;
    }

    /// <summary>
    /// Adds Count at most once per save, guarded by isGiveInitCoin. The += decrypts the coin value,
    /// adds, and re-encrypts.
    /// </summary>
    public void GiveInitCoin(int Count)
    {
        if (playerData.playerInfo.isGiveInitCoin == false)
        {
            Debug.Log("GiveInitCoin " + Count);
            playerData.playerInfo.isGiveInitCoin = true;
            playerData.playerInfo.coin += Count;
        }
        else
        {
            Debug.Log("allready GiveInitCoin ");
        }
    }

    public int SignInDailyIndex
    {
        get {
            return playerData.signInParam.dailySignIndex;
        }
        set {
            playerData.signInParam.dailySignIndex = value;
        }
    }
    public string SignInDailyLastDate
    {
        get {
            return playerData.signInParam.lastDailySignDate;
        }
        set {
            playerData.signInParam.lastDailySignDate = value;
        }
    }

    /// <summary>
    /// Returns today's count. A count stamped on another day is reset to 0 and stamped now; for
    /// example, a count of 3 from yesterday returns 0, and later calls today see the new stamp.
    /// </summary>
    public int GetCoinGiftCount()
    {
        PlayerInfoParam info = playerData.playerInfo;
        DateTime timestamp = Util.TimeStamp2DateTime(info.coinGiftTimeStamp);
        DateTime nowTime = DateTime.Now;
        if (Util.IsSameDay(nowTime, timestamp))
        {
            return info.coinGiftCount;
        }
        //重置时间
        info.coinGiftCount = 0;
        info.coinGiftTimeStamp = Util.DateTime2TimeStamp(nowTime);
        return info.coinGiftCount;
    }

    /// <summary>
    /// Also moves the timestamp to now, tying the count to the day it last rose.
    /// </summary>
    public void AddCoinGiftCount()
    {
        PlayerInfoParam info = playerData.playerInfo;
        info.coinGiftCount += 1;
        info.coinGiftTimeStamp = Util.DateTime2TimeStamp(DateTime.Now);
    }

    /// <summary>
    /// True once today's count reaches BuildSetting's daily limit; like GetCoinGiftCount, it may
    /// reset a count left from another day.
    /// </summary>
    public bool GetCoinGiftLimit()
    {
        return GetCoinGiftCount() >= BuildSetting.Instance.coinGiftDailyLimit;
    }

    /// <summary>
    /// Uses the same day-based reset as GetCoinGiftCount, applied to the trial dinosaur counter.
    /// </summary>
    public int GetTryDinosaurCount()
    {
        PlayerInfoParam info = playerData.playerInfo;
        DateTime timestamp = Util.TimeStamp2DateTime(info.tryDinosaurTimestamp);
        DateTime nowTime = DateTime.Now;
        if (Util.IsSameDay(nowTime, timestamp))
        {
            return info.tryDinosaurCount;
        }
        //重置时间
        info.tryDinosaurCount = 0;
        info.tryDinosaurTimestamp = Util.DateTime2TimeStamp(nowTime);
        return info.tryDinosaurCount;
    }
    public void AddTryDinosaurCount()
    {
        PlayerInfoParam info = playerData.playerInfo;
        info.tryDinosaurCount += 1;
        info.tryDinosaurTimestamp = Util.DateTime2TimeStamp(DateTime.Now);
    }
    public bool GetTryDinosaurLimit()
    {
        return GetTryDinosaurCount() >= BuildSetting.Instance.tryDinosaurDailyLimit;
    }
}

public class PlayerDataParam
{   
    public PlayerInfoParam playerInfo = new PlayerInfoParam();
    public SignInParam signInParam = new SignInParam();
}

public class PlayerInfoParam
{
    private const string EncodeKey = "YOUR_KEY";

    /// <summary>
    /// Each encrypted string backs the int property below it. Set encrypts the value's decimal text
    /// with DesCode, get decrypts and parses it, and a null string reads as a default.
    /// </summary>
    private string _des_coin;
    public int coin
    {
        get
        {
            if (_des_coin == null)
            {
                return 0;
            }
            return int.Parse( DesCode.DecryptDES(_des_coin, EncodeKey) );
        }
        set
        {
            _des_coin = DesCode.EncryptDES(value.ToString(), EncodeKey);
        }
    }

    private string _des_score;
    public int score
    {
        get
        {
            if (_des_score == null)
            {
                return 0;
            }
            return int.Parse(DesCode.DecryptDES(_des_score, EncodeKey));
        }
        set
        {
            _des_score = DesCode.EncryptDES(value.ToString(), EncodeKey);
        }
    }

    /// <summary>
    /// An unset dinosaur id reads as 1, matching the dinosaur that Init unlocks first.
    /// </summary>
    private string _des_dinasourId;

    public int dinasourId
    {
        get
        {
            if (_des_dinasourId == null)
            {
                return 1;
            }
            return int.Parse(DesCode.DecryptDES(_des_dinasourId, EncodeKey));
        }
        set
        {
            _des_dinasourId = DesCode.EncryptDES(value.ToString(), EncodeKey);
        }
    }

    private string _des_highScore;
    public int highScore
    {
        get
        {
            if (_des_highScore == null)
            {
                return 0;
            }
            return int.Parse(DesCode.DecryptDES(_des_highScore, EncodeKey));
        }
        set
        {
            _des_highScore = DesCode.EncryptDES(value.ToString(), EncodeKey);
        }
    }

    public int roundDestroy;
    public int allDestroy;
    public int play;

    /// <summary>
    /// An unset scoreScale reads as 1.
    /// </summary>
    private string _des_scoreScale;
    public int scoreScale
    {
        get
        {
            if (_des_scoreScale == null)
            {
                return 1;
            }
            return int.Parse(DesCode.DecryptDES(_des_scoreScale, EncodeKey));
        }
        set
        {
            _des_scoreScale = DesCode.EncryptDES(value.ToString(), EncodeKey);
        }
    }
    public string nickName = "Player";

    public List<int> unLockDinasours
        = new List<int>();

    public DateTime firstEnterDate;
    public DateTime? lastEnterData;

    public bool firstEnterGame = true;
    public int enterDays = 1;

    public bool onTrial;

    public int realDinasourId;

    public bool isGiveInitCoin;

    /// <summary>
    /// Timestamps from Util.DateTime2TimeStamp, compared with the current time only by calendar
    /// day.
    /// </summary>
    public int coinGiftTimeStamp;
    public int coinGiftCount;

    public int tryDinosaurTimestamp;
    public int tryDinosaurCount;

    public int continueWin;
    public int continueFail;
}

public class SignInParam
{
    public int dailySignIndex;
    public string lastDailySignDate;
}

/// <summary>
/// Volumes and sensitivity default to 1; the detected quality starts as UnKnow and the forced
/// quality as High.
/// </summary>
public class SettingDataParam
{
    public CameraVisual cameraVisual;
    public LanguageType language;
    public float musicVol =1;
    public float soundVol =1;
    public float sensitivity=1;

    public DevicesQualityLevel detectQualityLevel = DevicesQualityLevel.UnKnow;
    public DevicesQualityLevel forceSetQualityLevel = DevicesQualityLevel.High;
}
