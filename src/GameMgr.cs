using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's game driver: its Start sets up data, managers, the player and the UI; it builds the
/// round's roster, starts a round after the match screen, runs the round clock and every
/// dinosaur's frame, ends the round on the results panel and resets for the menu.
/// </summary>
public class GameMgr : MonoBehaviour
{
    public static GameMgr Instance;

    /// <summary>
    /// Stop until a round plays; the enum's default value would be Playing.
    /// </summary>
    public GameState gameState = GameState.Stop;
    /// <summary>
    /// Round length in seconds; the HUD's 105, 59 and 29 second checks assume 120.
    /// </summary>
    public int maxGamePlayTime = 120;
    public float leftGamePlayTime;
    /// <summary>
    /// Seconds played so far, raised every frame of a round.
    /// </summary>
    public Action<float> PlayTimeChangeAction;
    public event Action<float> LoadingProgressUpdateEvent;

    /// <summary>
    /// The round's dinosaurs, player first; dinosourInfoList is the roster they are built from.
    /// </summary>
    public List<DinosaurControllerBase> dinosourList = new List<DinosaurControllerBase>();
    public List<DinosaurInfoParam> dinosourInfoList = new List<DinosaurInfoParam>();
    public int dinasourId;

    public bool isDoubleRangeCoinRadius;
    public bool isAdDoubleCoin;
    public int doubleAdCoinAddCount;
    public bool isAdActiveDoubleCoin;

    /// <summary>
    /// The match cards flip within 4 s (last delay band) plus their 0.5 s turn.
    /// </summary>
    private const float MatchTime = 4.5f;
    private const float CountdownTime = 3f;
    private long matchTimer;
    private long doubleScoreTimer;
    private GameObject playerModel;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        PlayerData.Instance.Init();
        SettingData.Instance.Init();
        CheckEnterDays();
        CollectInfoEvent.SendEvent(CollectEventType.StartGame);
        LoadingProgress(0.2f);

        MonoSingletonBase<CoroutineManager>.Instance.Init();
        MonoSingletonBase<AdManager>.Instance.Init();
        MonoSingletonBase<BulletMgr>.Instance.Init();
        MonoSingletonBase<DropManager>.Instance.Init();
        MonoSingletonBase<DataManager>.Instance.Init();
        MonoSingletonBase<ADInterface>.Instance.Init();
        MonoSingletonBase<ResourcesManager>.Instance.Init();
        MonoSingletonBase<AtlasManager>.Instance.Init();
        PlanetObjMgr.Instance.Init();
        GamePSPool.Instance.Init();
        LoadingProgress(0.4f);

        // Reset and the player's ring read infoData, so the player has an entry before the first
        // roster is drawn.
        PlayerInfoParam info = PlayerData.Instance.playerData.playerInfo;
        CharacterMgr player = Instantiate(Resources.Load<GameObject>("Dinosaur/Player")).GetComponent<CharacterMgr>();
        player.infoData = new DinosaurInfoParam { ctlId = 0, dinosourId = info.dinasourId, nickName = info.nickName, scoreScale = info.scoreScale };
        ReLoadCharacter(info.dinasourId);
        CameraFollow.Instance.Init();
        LoadingProgress(0.6f);

        UIMgr.Init();
        UIMgr.InitAllPanel();
        UIMgr.ShowPanel(PanelType.MainMenuPanel);
        UIMgr.ShowPanel(PanelType.TopInfoPanel);
        LoadingProgress(0.8f);

        LoadingPanel loading = MonoSingletonBase<ResourcesManager>.Instance.LoadUIPanel("LoadingPanel").GetComponent<LoadingPanel>();
        loading.Init();
        loading.transform.SetParent(GameObject.Find("UICanvas").transform.Find(loading.uiLayerType.ToString()), false);
        loading.Show();
        LoadingProgress(1f);
    }

    private void LoadingProgress(float progress)
    {
        LoadingProgressUpdateEvent?.Invoke(progress);
    }

    #region 回合

    /// <summary>
    /// Draws the round's roster: the player (ctlId 0) and seven NPCs with difficulties counted from
    /// the player's multiplier, dinosaurs no bigger than the player's, distinct names and colours,
    /// and a shuffled spawn point each.
    /// </summary>
    public void InitNPCData()
    {
        PlayerInfoParam info = PlayerData.Instance.playerData.playerInfo;
        List<int> colorIds = Shuffle(UIMgr.npcColors.Count);
        List<int> initialIndexes = Shuffle(8);
        List<string> names = new List<string> { info.nickName };

        dinosourInfoList.Clear();
        dinosourInfoList.Add(new DinosaurInfoParam
        {
            ctlId = 0,
            dinosourId = info.dinasourId,
            nickName = info.nickName,
            initialIndex = initialIndexes[0],
            colorId = colorIds[0],
            scoreScale = info.scoreScale
        });

        SelfAnimalData.Instance.RefreshNpcIdList();
        // GetNPCDifficulty counts {easy, middle, hard}.
        int[] counts = DataProperyTool.GetNPCDifficulty(info.scoreScale);
        NPCDifficultyType[] types = { NPCDifficultyType.Easy, NPCDifficultyType.Middle, NPCDifficultyType.Difficulty };
        for (int t = 0; t < types.Length; t++)
        {
            for (int n = 0; n < counts[t]; n++)
            {
                int ctlId = dinosourInfoList.Count;
                string nickName = AINameData.Instance.GetRandomName(names);
                names.Add(nickName);
                dinosourInfoList.Add(new DinosaurInfoParam
                {
                    ctlId = ctlId,
                    dinosourId = SelfAnimalData.Instance.GetRandomNpcId(),
                    nickName = nickName,
                    initialIndex = initialIndexes[ctlId],
                    colorId = colorIds[ctlId],
                    difficultyType = types[t],
                    scoreScale = DataProperyTool.GetNPCScoreScale(info.scoreScale, types[t])
                });
            }
        }
    }

    /// <summary>
    /// 0..count-1 in random order.
    /// </summary>
    private static List<int> Shuffle(int count)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < count; i++)
        {
            list.Add(i);
        }
        for (int i = count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            int temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
        return list;
    }

    /// <summary>
    /// Shows the match screen with the roster; the round starts once its cards have turned, unless
    /// StopMatch cancels it first.
    /// </summary>
    public void StartGame()
    {
        UIMgr.ShowPanel(PanelType.MatchPanel, dinosourInfoList);
        matchTimer = TimerMgr.StartSimpletTimer(MatchTime, StartRound);
    }

    public void StopMatch()
    {
        TimerMgr.StopTimer(matchTimer);
        matchTimer = 0;
    }

    /// <summary>
    /// Builds the NPCs, places everyone and starts the HUD countdown; movement, the clock, the play
    /// music and the double-score button start when the countdown ends.
    /// </summary>
    private void StartRound()
    {
        matchTimer = 0;
        UIMgr.HidePanel(PanelType.MatchPanel);

        CharacterMgr player = CharacterMgr.Instance;
        player.infoData = dinosourInfoList[0];
        dinasourId = player.dinasourId;
        ResetPlayer();
        dinosourList.Clear();
        dinosourList.Add(player);
        for (int i = 1; i < dinosourInfoList.Count; i++)
        {
            DinosaurInfoParam info = dinosourInfoList[i];
            DinosaurControllerBase npc = Instantiate(Resources.Load<GameObject>("Dinosaur/Npc")).GetComponent<DinosaurControllerBase>();
            LoadModel(info.dinosourId, npc.transform);
            npc.isNpc = true;
            npc.infoData = info;
            npc.Init(info.dinosourId);
            npc.Reset();
            // Reset takes the player's multiplier, so the NPC's own is set after it.
            npc.ScoreScale = info.scoreScale;
            dinosourList.Add(npc);
        }

        PlanetObjMgr.Instance.StartGame();
        CameraFollow.Instance.SetCamera(CameraType.GamePlay);
        SetEnvByDinasourLevel(player.DinasourLevel);
        CameraFollow.Instance.StartFollow();
        GameUIPanel.Instance.StartGameHandle();
        TopInfoPanel.Instance.StartGameHandle();
        TimerMgr.StartSimpletTimer(CountdownTime, StartPlay);
    }

    private void StartPlay()
    {
        for (int i = 0; i < dinosourList.Count; i++)
        {
            dinosourList[i].StartMove();
        }
        GameUIPanel.Instance.doubleScoreGo.SetActive(AdManager.Instance.IsEanble(AdType.DoubleScore));
        AudioManager.Instance.PlayMusic(MusicName.Music_Play);
        leftGamePlayTime = maxGamePlayTime;
        gameState = GameState.Playing;
    }

    void Update()
    {
        if (gameState != GameState.Playing)
        {
            return;
        }

        leftGamePlayTime = Mathf.Max(0, leftGamePlayTime - Time.deltaTime);
        PlayTimeChangeAction?.Invoke(maxGamePlayTime - leftGamePlayTime);
        if (leftGamePlayTime <= 0)
        {
            EndRound();
            return;
        }

        for (int i = 0; i < dinosourList.Count; i++)
        {
            dinosourList[i].UpdateFrame();
        }
    }

    void LateUpdate()
    {
        GamePSPool.Instance.LateUpdateFrame(Time.deltaTime);
    }

    private void EndRound()
    {
        gameState = GameState.Stop;
        StopDoubleScore();
        for (int i = 0; i < dinosourList.Count; i++)
        {
            dinosourList[i].StopMove();
        }
        TopInfoPanel.Instance.GameOverHandle();
        UIMgr.HidePanel(PanelType.GameUIPanel);
        CollectInfoEvent.SendEvent(CollectEventType.Level_End);
        UIMgr.ShowPanel(PanelType.GameOverPanel);
    }

    /// <summary>
    /// 1 plus the number of dinosaurs scoring more; ties share a rank.
    /// </summary>
    public int GetCurRank(DinosaurControllerBase ctrl)
    {
        int rank = 1;
        for (int i = 0; i < dinosourList.Count; i++)
        {
            if (dinosourList[i].ScoreCount > ctrl.ScoreCount)
            {
                rank++;
            }
        }
        return rank;
    }

    /// <summary>
    /// Called by the results panel once it has read the round: removes the NPCs and coins, resets
    /// the arena and the player, clears the round's ad bonuses, saves and plays the menu music.
    /// </summary>
    public void ResetGame()
    {
        for (int i = 0; i < dinosourList.Count; i++)
        {
            if (dinosourList[i].isNpc)
            {
                Destroy(dinosourList[i].gameObject);
            }
        }
        dinosourList.Clear();
        MonoSingletonBase<DropManager>.Instance.RecycleAllCoin();
        PlanetObjMgr.Instance.ResetGame();
        ResetPlayer();

        isDoubleRangeCoinRadius = false;
        isAdDoubleCoin = false;
        isAdActiveDoubleCoin = false;
        doubleAdCoinAddCount = 0;

        PlayerData.Instance.SaveData();
        CameraFollow.Instance.StopFollow();
        CameraFollow.Instance.SetCamera(CameraType.MainPanel);
        AudioManager.Instance.PlayMusic(MusicName.Music_Menu);
    }

    #endregion

    #region 角色

    /// <summary>
    /// Swaps the player's model for that dinosaur's and sets the player up as it.
    /// </summary>
    public void ReLoadCharacter(int id)
    {
        CharacterMgr player = CharacterMgr.Instance;
        if (playerModel != null)
        {
            // Detached first so the new model is the only one Init finds.
            playerModel.transform.SetParent(null);
            Destroy(playerModel);
        }
        playerModel = LoadModel(id, player.transform);
        dinasourId = id;
        player.Init(id);
        ResetPlayer();
    }

    private GameObject LoadModel(int id, Transform parent)
    {
        GameObject model = MonoSingletonBase<ResourcesManager>.Instance.LoadModel(SelfAnimalData.Instance.GetPrefabName(id));
        model.transform.SetParent(parent);
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.transform.localScale = Vector3.one;
        model.SetActive(true);
        return model;
    }

    /// <summary>
    /// Reset zeroes the round's coins and score; the top bar is unbound meanwhile so it keeps the
    /// totals it shows.
    /// </summary>
    private void ResetPlayer()
    {
        if (TopInfoPanel.Instance != null)
        {
            TopInfoPanel.Instance.UnbindAction();
        }
        CharacterMgr.Instance.Reset();
        if (TopInfoPanel.Instance != null)
        {
            TopInfoPanel.Instance.BindAction();
        }
    }

    /// <summary>
    /// Dates the first entry once and counts one more entry day for each new calendar day.
    /// </summary>
    public void CheckEnterDays()
    {
        PlayerInfoParam info = PlayerData.Instance.playerData.playerInfo;
        DateTime now = DateTime.Now;
        if (info.firstEnterGame)
        {
            info.firstEnterGame = false;
            info.firstEnterDate = now;
        }
        if (info.lastEnterData == null || !Util.IsSameDay(now, info.lastEnterData.Value))
        {
            if (info.lastEnterData != null)
            {
                info.enterDays++;
            }
            info.lastEnterData = now;
        }
    }

    #endregion

    #region 环境

    /// <summary>
    /// Sharper shadows for the model close-ups of the results and new-dinosaur screens.
    /// </summary>
    public void SetHighShadowQuality()
    {
        QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
    }

    public void SetDefaultShadowQuality()
    {
        QualitySettings.shadowResolution = ShadowResolution.Medium;
    }

    public void SetEnvByDinasourLevel(int level)
    {
        CameraFollow.Instance.SetGameCameraDistance(DinosaurLevelData.Instance.GetCameraDistance(level));
    }

    #endregion

    #region 双倍金币

    /// <summary>
    /// Coins count double for doubleCoinTime; the results screen's video confirms or takes back
    /// what was added.
    /// </summary>
    public void StartDoubleScore()
    {
        isAdActiveDoubleCoin = true;
        isAdDoubleCoin = true;
        doubleScoreTimer = TimerMgr.StartSimpletTimer(BuildSetting.Instance.doubleCoinTime, () =>
        {
            doubleScoreTimer = 0;
            StopDoubleScore();
        });
    }

    /// <summary>
    /// Runs when the time is up or the round ends, whichever comes first.
    /// </summary>
    private void StopDoubleScore()
    {
        if (!isAdDoubleCoin)
        {
            return;
        }
        TimerMgr.StopTimer(doubleScoreTimer);
        doubleScoreTimer = 0;
        isAdDoubleCoin = false;
        TopInfoPanel.Instance.HideDoubleScore();
    }

    #endregion

    void OnApplicationQuit()
    {
        PlayerData.Instance.SaveData();
        SettingData.Instance.SaveData();
    }
}
