/*
 * Checks the game's rules by calling its classes directly in this process. Scene() prepares the
 * shared singletons once (player data, effect pool, a disabled GameMgr and camera follower, tip
 * and coin pop-ups), removes dinosaurs left by earlier tests, resets the streaks and returns a
 * fresh player. Dinosaur() builds NPC or player controllers the way the game does. Call and
 * SetField reach non-public members by reflection. State is shared between tests, so several put
 * back what they change, and the Collection keeps them from running in parallel with other
 * in-process tests.
 */
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Game.Tests;

/// <summary>
/// The rules the jobs rest on, called on the game's classes in this process; where a rule needs
/// scene objects, the few it reaches are built from the game's prefabs.
/// </summary>
[Collection("InProcess")]
public class RuleTests
{
    /// <summary>
    /// The saved player record that many of these rules read and write.
    /// </summary>
    static PlayerInfoParam Info => PlayerData.Instance.playerData.playerInfo;

    /// <summary>
    /// Instantiates the Resources prefab at the path and returns the component from its root.
    /// </summary>
    static T Load<T>(string path) => Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<T>();

    /// <summary>
    /// Calls an instance method by name whether or not it is public; the name must exist and not be
    /// overloaded, or GetMethod returns null or throws.
    /// </summary>
    static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

    /// <summary>
    /// Sets a non-public instance field by name; public fields are not found with these flags.
    /// </summary>
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Saved data, the effect pools, the tip and coin pop-ups, and no dinosaurs but a fresh player.
    /// </summary>
    static CharacterMgr Scene(int playerDinosaur = 1)
    {
        // Player data is loaded once per process and shared by every test after.
        if (PlayerData.Instance.playerData == null)
        {
            PlayerData.Instance.Init();
        }
        // The effect pool must be registered before any spawn; the key check keeps a second pool
        // from being made.
        if (!PoolManager.Pools.ContainsKey("GamePSPool"))
        {
            var pool = new GameObject("GamePSPool");
            pool.AddComponent<SpawnPool>();
            pool.AddComponent<GamePSPool>().Init();
        }
        if (GameMgr.Instance == null)
        {
            // Only for what the player's level change reaches; disabled, so the game never starts.
            new GameObject("GameMgr").AddComponent<GameMgr>().enabled = false;
            // A disabled camera follower with an empty CameraParam, created only together with
            // GameMgr.
            var follow = new GameObject("Main Camera").AddComponent<CameraFollow>();
            (follow.enabled, follow.curCameraParam) = (false, new CameraParam());
        }
        // Pop-ups are instantiated only when no instance exists yet, so repeated calls reuse them.
        if (TipsTool.Instance == null)
        {
            Load<TipsTool>("TipsTool");
        }
        if (AddCoinEffect.Instance == null)
        {
            Load<AddCoinEffect>("AddCoinEffect");
        }
        // Dinosaurs left by earlier tests are destroyed so rival searches and collisions see only
        // this test's ones.
        foreach (var move in Object.FindObjectsOfType<DinosaurMove>())
        {
            Object.Destroy(move.gameObject);
        }
        // Unity's Destroy takes effect at the end of the frame, so one frame runs before new
        // dinosaurs are built.
        Host.Frame();
        // Win and loss streaks feed the NPC base score scale, so each test starts from none.
        Info.continueWin = 0;
        Info.continueFail = 0;
        // The player prefab's controller is a CharacterMgr.
        return (CharacterMgr)Dinosaur(playerDinosaur, false);
    }

    /// <summary>
    /// A dinosaur as GameMgr builds one: the prefab, its model, Init.
    /// </summary>
    static DinosaurControllerBase Dinosaur(int id, bool npc = true, NPCDifficultyType difficulty = NPCDifficultyType.Difficulty)
    {
        var ctrl = Load<DinosaurControllerBase>(npc ? "Dinosaur/Npc" : "Dinosaur/Player");
        // The model prefab named in the table row is parented under the controller before Init.
        Object.Instantiate(Resources.Load<GameObject>("Model/" + SelfAnimalData.Instance.GetPrefabName(id))).transform.SetParent(ctrl.transform);
        ctrl.isNpc = npc;
        ctrl.infoData = new DinosaurInfoParam { difficultyType = difficulty };
        // isNpc and infoData are set before Init, so Init starts from them.
        ctrl.Init(id);
        return ctrl;
    }

    [Fact]
    public void LevelFollowsScoreThresholdsUpToTheDinosaursMaxLevel()
    {
        // Thresholds: below 0 is level 0, 0 to 99 level 1, 100 to 249 level 2, 250 level 3, 3200
        // level 10 and nothing higher.
        int[] scores = { -1, 0, 99, 100, 249, 250, 3199, 3200, 99999 };
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 9, 10, 10 }, scores.Select(DinosaurLevelData.Instance.GetLevelByScore));

        var player = Scene(1); // MaxLevel 7
        player.BaseScoreCount = 250;
        // The base score setter moves the level at once, on the controller and on its move
        // component.
        Assert.Equal(3, player.DinasourLevel);
        Assert.Equal(3, player.dinosaurMove.level);
        // 99999 would be level 10, but dinosaur 1 stops at its MaxLevel 7.
        player.BaseScoreCount = 99999;
        Assert.Equal(7, player.dinosaurMove.level);
        // A negative base score is clamped to 0, which is level 1.
        player.BaseScoreCount = -50;
        Assert.Equal((0, 1), (player.BaseScoreCount, player.dinosaurMove.level));

        var npc = Dinosaur(8); // MaxLevel 10, an NPC's cap is its own
        npc.BaseScoreCount = 99999;
        Assert.Equal(10, npc.dinosaurMove.level);
    }

    [Fact]
    public void BiggerTakesAShareTheLoserLosesOncePerPairPerTwoSecondsShieldBlocks()
    {
        // Scene() also destroys leftover dinosaurs, so only the dinosaurs built here meet.
        Scene();
        var big = Dinosaur(1);
        var small = Dinosaur(1);
        big.BaseScoreCount = 250; // level 3, body scale 1.4
        big.ScoreCount = 100;
        small.ScoreCount = 1000;
        small.ScoreScale = 2;
        small.transform.position = new Vector3(5, 0, 0);

        void Meet()
        {
            // Both hit each other as in a collision; only the bigger one's hit takes score.
            big.AttackHit(small);
            small.AttackHit(big);
            Host.Frame(); // the change lands a frame later
        }

        Meet();
        // 15% of the loser's shown score, back to base by its scale: 1000 * 0.15 / 2
        Assert.Equal((175, 325), (big.ScoreCount, big.BaseScoreCount));
        // 1000 × 0.15 / 2 = 75 gained on the base: 250 + 75 = 325, shown 100 + 75 = 175 at big's
        // scale 1; small loses 15% of its shown score, 1000 - 150 = 850, and is knocked back.
        Assert.Equal(850, small.ScoreCount);
        Assert.NotEqual(Vector3.zero, small.dinosaurMove.rigidbody.velocity);

        // Within two seconds of the last exchange the same pair exchanges nothing.
        Meet();
        Assert.Equal((175, 850), (big.ScoreCount, small.ScoreCount));

        Host.Run(2);
        Meet();
        // After two seconds: 850 × 0.15 = 127.5, lost as 127; 127.5 / 2 = 63.75, gained as 63, so
        // fractions are dropped.
        Assert.Equal((175 + 63, 850 - 127), (big.ScoreCount, small.ScoreCount));

        Host.Run(2);
        // With the shield on, small's own hit on big leaves its score at 723.
        small.dinosaurProp.isShield = true;
        small.AttackHit(big);
        Host.Frame();
        Assert.Equal(723, small.ScoreCount);

        // Same size: the higher score wins; the winner gains at least 1.
        var a = Dinosaur(1);
        var b = Dinosaur(1);
        // Equal sizes: a has 10, b has 0, so 15% of b is 0, yet a still gains the minimum 1.
        a.ScoreCount = 10;
        b.transform.position = new Vector3(0, 0, 5);
        a.AttackHit(b);
        b.AttackHit(a);
        Host.Frame();
        Assert.Equal((11, 0), (a.ScoreCount, b.ScoreCount));
        // Only the loser is knocked back.
        Assert.Equal(Vector3.zero, a.dinosaurMove.rigidbody.velocity);
        Assert.NotEqual(Vector3.zero, b.dinosaurMove.rigidbody.velocity);
    }

    [Fact]
    public void RivalsGoForTheNearestObstacleFleeBiggerChaseSmallerAndKeepNearHome()
    {
        Scene();
        // NPCs head back to points held by InitialPointMgr; a single point at the centre is added
        // if there is none.
        var home = MonoSingletonBase<InitialPointMgr>.Instance;
        if (home.transform.childCount == 0)
        {
            new GameObject("Point0").transform.SetParent(home.transform); // at the centre
        }
        home.Init();
        // The tree ends up 8 to the right and the rock 20 to the left, so the tree is the nearest
        // obstacle from the centre.
        var tree = Load<PlanetObjBase>("Scene/Tree");
        var rock = Load<PlanetObjBase>("Scene/Rock");
        (tree.transform.position, rock.transform.position) = (new Vector3(8, 0, 0), new Vector3(-20, 0, 0));
        var npc = Dinosaur(1, true, NPCDifficultyType.Middle);
        npc.StartMove();
        void Heads(Vector3 expected, Vector3 at)
        {
            npc.transform.position = at;
            // ChooseDirection is private; it is called by reflection and compared with a 0.01
            // tolerance.
            var direction = (Vector3)Call(npc, "ChooseDirection");
            Assert.True(Vector3.Distance(expected, direction) < 0.01f, $"from {at}: {direction}, not {expected}");
        }

        Heads(Vector3.right, Vector3.zero);
        // A bigger dinosaur within 7 x scale behind: away from it; once the rival is the bigger, at it.
        var other = Dinosaur(1);
        other.BaseScoreCount = 250;
        other.transform.position = new Vector3(0, 0, -5);
        other.StartMove();
        // The other is level 3 and the NPC level 1, so it flees forward, away from the rival at z
        // = -5.
        Heads(Vector3.forward, Vector3.zero);
        // Base 450 makes the NPC the bigger one, so it turns toward the rival, -z.
        npc.BaseScoreCount = 450;
        Heads(-Vector3.forward, Vector3.zero);
        // An Easy NPC ignores the rival and goes for the tree again.
        npc.infoData.difficultyType = NPCDifficultyType.Easy;
        Heads(Vector3.right, Vector3.zero);
        // Standing at an obstacle it smashes; strayed over 30 from its spawn point, or with nothing
        // in reach, it heads back.
        npc.dinosaurMove.isAttackObj = true;
        // While attacking an obstacle it stands still: zero direction.
        Heads(Vector3.zero, Vector3.zero);
        npc.dinosaurMove.isAttackObj = false;
        tree.transform.position = new Vector3(42, 0, 0);
        // At x = 40 it is 40 from its centre spawn, over 30, so it heads back even with the tree 2
        // away.
        Heads(-Vector3.right, new Vector3(40, 0, 0));
        tree.gameObject.SetActive(false);
        rock.gameObject.SetActive(false);
        // At x = 20, within 30 of home, but with both obstacles inactive it still heads back.
        Heads(-Vector3.right, new Vector3(20, 0, 0));
        // Destroyed so later tests do not find these obstacles.
        Object.Destroy(tree.gameObject);
        Object.Destroy(rock.gameObject);
    }

    [Fact]
    public void AMissileBlastTakesHitPointsAndASmashedObstacleComesBackWhole()
    {
        var player = Scene();
        // The player is put 40 away so the blast reaches only the houses.
        player.transform.position = new Vector3(0, 0, -40);
        // DropManager is readied for the coins a smashed house drops.
        MonoSingletonBase<DropManager>.Instance.Init();
        var house = Load<PlanetObjBase>("Scene/House");   // 60 hit points
        var far = Load<PlanetObjBase>("Scene/House");
        (house.transform.position, far.transform.position) = (new Vector3(10, 0, 0), new Vector3(30, 0, 0));
        // The missile comes from the effect pool Scene() registers.
        var missile = PoolManager.Pools["GamePSPool"].Spawn("Missile").GetComponent<Missile>();
        missile.transform.position = Vector3.zero;
        missile.gameObject.SetActive(true);
        missile.Setup(player);
        // Four seconds let the missile fly and explode.
        Host.Run(4);
        Assert.Equal((60 - 50, 1), (house.curHp, house.hitTimes)); // a missile's attack is 50
        // The house at 30 is out of the blast's reach; its isInit stays false.
        Assert.False(far.isInit);

        // Smashed: its score, then back after the row's reborn time (30 s) with full hit points.
        house.BeDestory(player.dinosaurMove);
        // Smashing pays the house's score to its smasher and counts one destroy.
        Assert.Equal((false, 50, 1), (house.gameObject.activeSelf, player.ScoreCount, player.DestroyCount));
        // Still down at 29 seconds, back by 30.5 with its hit points full.
        Host.Run(29);
        Assert.False(house.gameObject.activeSelf);
        Host.Run(1.5f);
        Assert.Equal((true, 60), (house.gameObject.activeSelf, house.curHp));
        // Dropped coins are recycled and both houses destroyed, so later tests start clean.
        MonoSingletonBase<DropManager>.Instance.RecycleAllCoin();
        Object.Destroy(house.gameObject);
        Object.Destroy(far.gameObject);
    }

    [Fact]
    public void DropCoinSplitsTheValueOverAtMostFiveCoins()
    {
        Scene();
        var drops = MonoSingletonBase<DropManager>.Instance;
        drops.Init();
        // Clears earlier coins, drops the value at the origin and returns each coin's value in
        // order.
        int[] Drop(int value)
        {
            drops.RecycleAllCoin();
            drops.DropCoin(Vector3.zero, value);
            return drops.coinList.Select(c => c.coinValue).ToArray();
        }

        // 12 over five coins is 2 each with 2 left, one extra going to each of the first two: 3,
        // 3, 2, 2, 2.
        Assert.Equal(new[] { 3, 3, 2, 2, 2 }, Drop(12));
        Assert.Equal(new[] { 2, 2, 2, 2, 2 }, Drop(10));
        // A value below five drops one coin of 1 per unit.
        Assert.Equal(new[] { 1, 1, 1 }, Drop(3));
        Assert.Empty(Drop(0));
        drops.RecycleAllCoin();
    }

    [Fact]
    public void PropsAreEligibleByRankWindowAndScaleAndDrawnByWeight()
    {
        var props = PropData.Instance;
        // Bomb 1-8, ElectricityNet 3-8, FlyShoe 1-8, Missile 4-8, Shield 1-5, all from scale 1
        Assert.Equal(new[] { 1, 3, 5 }, props.GetEligiblePropIdList(2, 1));
        // Rank 3 adds ElectricityNet (from 3); rank 5 with scale 3 adds the Missile; rank 8 loses
        // the Shield (to 5); rank 9 is past every window, and scale 0 below every prop's minimum.
        Assert.Equal(new[] { 1, 2, 3, 5 }, props.GetEligiblePropIdList(3, 1));
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, props.GetEligiblePropIdList(5, 3));
        Assert.Equal(new[] { 1, 2, 3, 4 }, props.GetEligiblePropIdList(8, 1));
        Assert.Empty(props.GetEligiblePropIdList(9, 1));
        Assert.Empty(props.GetEligiblePropIdList(1, 0));

        UnityEngine.Random.InitState(7);
        var ids = new List<int> { 1, 2, 3, 4 }; // weights 30, 20, 25, 20
        // 9500 draws over weights summing to 95 put each expected count at weight × 100, checked
        // within ±250.
        var drawn = Enumerable.Range(0, 9500).Select(_ => props.GetPropByWeight(ids)).ToList();
        foreach (var (type, weight) in new[] { (PropType.Bomb, 30), (PropType.ElectricityNet, 20), (PropType.FlyShoe, 25), (PropType.Missile, 20) })
        {
            Assert.InRange(drawn.Count(t => t == type), weight * 100 - 250, weight * 100 + 250);
        }
    }

    [Fact]
    public void NpcMixAndScaleFollowThePlayersMultiplierAndStreaks()
    {
        // counts by NPCDifficultyType order of GameMgr: {easy, middle, hard}
        var mix = new Dictionary<int, int[]>
        {
            [0] = new[] { 2, 3, 2 }, [1] = new[] { 0, 0, 7 }, [4] = new[] { 0, 0, 7 }, [5] = new[] { 0, 3, 4 },
            [9] = new[] { 0, 3, 4 }, [10] = new[] { 2, 2, 3 }, [15] = new[] { 2, 2, 3 }, [16] = new[] { 3, 2, 2 },
            [24] = new[] { 3, 2, 2 }, [25] = new[] { 4, 3, 0 }, [32] = new[] { 4, 3, 0 }, [33] = new[] { 2, 3, 2 },
        };
        // Keys are the player's multiplier, values the easy, middle and hard NPC counts, always
        // seven in all; each band is checked at both ends: 1-4, 5-9, 10-15, 16-24, 25-32, while 0
        // and 33 get the same 2, 3, 2 mix.
        foreach (var (scale, counts) in mix)
        {
            Assert.Equal(counts, DataProperyTool.GetNPCDifficulty(scale));
        }

        // 300 seeded draws per case; the distinct sorted results show every value the case can
        // give.
        UnityEngine.Random.InitState(3);
        float[] Scales(int player, NPCDifficultyType type) =>
            Enumerable.Range(0, 300).Select(_ => DataProperyTool.GetNPCScoreScale(player, type)).Distinct().OrderBy(s => s).ToArray();
        // Player multiplier 6 gives Easy NPCs 2 to 5; 10 gives Middle 7 to 9 and Difficulty 8 or
        // 9; 3 gives Easy 1 or 2.
        Assert.Equal(new[] { 2f, 3, 4, 5 }, Scales(6, NPCDifficultyType.Easy));
        Assert.Equal(new[] { 7f, 8, 9 }, Scales(10, NPCDifficultyType.Middle));
        Assert.Equal(new[] { 8f, 9 }, Scales(10, NPCDifficultyType.Difficulty));
        Assert.Equal(new[] { 1f, 2 }, Scales(3, NPCDifficultyType.Easy));

        Scene();
        // Three wins in a row raise Middle NPCs' base scale to 1.05 and Difficulty ones' to 1.2.
        Info.continueWin = 3;
        Assert.Equal(1.05f, DataProperyTool.GetBaseScoreScale(NPCDifficultyType.Middle), 3);
        Assert.Equal(1.2f, DataProperyTool.GetBaseScoreScale(NPCDifficultyType.Difficulty), 3);
        Info.continueWin = 0;
        // Losses lower Easy NPCs' base scale: 0.5 after three, 0.7 after one.
        Info.continueFail = 3;
        Assert.Equal(0.5f, DataProperyTool.GetBaseScoreScale(NPCDifficultyType.Easy), 3);
        Info.continueFail = 1;
        Assert.Equal(0.7f, DataProperyTool.GetBaseScoreScale(NPCDifficultyType.Easy), 3);

        // An easy NPC's gains shrink by that scale: base 70 of 100, shown at its own multiplier.
        var npc = Dinosaur(1, true, NPCDifficultyType.Easy);
        // Built while continueFail is 1, so its base scale is 0.7: 100 × 0.7 = 70 on the base, 70
        // × 2 = 140 shown and returned.
        npc.ScoreScale = 2;
        Assert.Equal(140, npc.AddScore(100));
        Assert.Equal((70, 140), (npc.BaseScoreCount, npc.ScoreCount));
    }

    [Fact]
    public void EachUnlockConditionIsMetAtItsValueOnItemAndPanel()
    {
        Scene();
        // Only dinosaur 1 is owned, so every other item starts locked.
        Info.dinasourId = 1;
        Info.unLockDinasours = new List<int> { 1 };
        var panel = Load<DinosaurPanel>("UI/Panel/DinosaurPanel");
        // Init fills dinosaurItems, whose ids are strings.
        panel.Init();
        var cases = new (int id, Action<int> set)[]
        {
            (2, v => Info.coin = v),          // Coin 1500
            (3, v => Info.play = v),          // Play 5
            (4, v => Info.roundDestroy = v),  // RoundDestroy 60
            (6, v => Info.allDestroy = v),    // AllDestroy 500
            (7, v => Info.highScore = v),     // Score 2000
            (8, v => Info.enterDays = v),     // Day 3
        };
        foreach (var (id, set) in cases)
        {
            int value = SelfAnimalData.Instance.GetUnLockValue(id);
            var item = panel.dinosaurItems.Single(i => i.id == id.ToString());
            // The panel's selected item is private; it is set by reflection so Refresh shows this
            // one.
            SetField(panel, "curItem", item);
            foreach (var c in cases)
            {
                // Every counter is zeroed so no other condition is met by accident.
                c.set(0);
            }
            foreach (bool met in new[] { false, true })
            {
                set(met ? value : value - 1);
                // One below the value must leave the can-get mark and the button off; the value
                // itself must turn both on.
                panel.Refresh();
                // Coin unlocks use the buy button; every other type uses the unlock button.
                bool button = SelfAnimalData.Instance.GetUnLockType(id) == UnLockType.Coin ? panel.btnBuy.interactable : panel.btnUnLock.interactable;
                Assert.True((met, met) == (item.imgCanGet.activeSelf, button), $"id {id} met {met}");
            }
            // After the met pass the progress reads value/value.
            Assert.Equal($"{value}/{value}", panel.textUnLockProgress.text);
        }
        // enterDays goes back to 1; the other counters are 0 from the last pass.
        Info.enterDays = 1;
    }

    [Fact]
    public void CoinGiftAndTryCountsStopAtTheDailyLimitAndResetNextDay()
    {
        Scene();
        var data = PlayerData.Instance;
        BuildSetting.Instance.coinGiftDailyLimit = 5;
        BuildSetting.Instance.tryDinosaurDailyLimit = 2;
        // A timestamp one day back marks the stored counts as yesterday's.
        int yesterday = Util.DateTime2TimeStamp(DateTime.Now.AddDays(-1));
        var counters = new (int limitCount, Action add, Func<bool> limit, Action<int, int> set)[]
        {
            (5, data.AddCoinGiftCount, data.GetCoinGiftLimit, (n, t) => (Info.coinGiftCount, Info.coinGiftTimeStamp) = (n, t)),
            (2, data.AddTryDinosaurCount, data.GetTryDinosaurLimit, (n, t) => (Info.tryDinosaurCount, Info.tryDinosaurTimestamp) = (n, t)),
        };
        foreach (var (limitCount, add, limit, set) in counters)
        {
            set(limitCount, yesterday);
            Assert.False(limit());
            // limitCount - 1 adds stay under the limit; the last one reaches it.
            for (int i = 1; i < limitCount; i++)
            {
                add();
                Assert.False(limit());
            }
            add();
            Assert.True(limit());
        }
        // The counts end at 5 and 2, not 10 and 4, so the stale count was dropped before adding.
        Assert.Equal((5, 2), (data.GetCoinGiftCount(), data.GetTryDinosaurCount()));
    }

    [Fact]
    public void AdCallbackTellsWatchedFromSkippedOnceAndIgnoresStrangers()
    {
        BuildSetting.Instance.IsFreeAd = false;
        var sdk = LorbetraSdkUtil.GetInstance();
        var results = new List<bool>();
        foreach (var message in new[] { "RuleSpot|0", "RuleSpot|1", "RuleSpot", "RuleSpot|x" })
        {
            // Each round registers one callback for the spot, then sends another spot's message,
            // an empty one, the case under test and a repeat.
            sdk.CreateAd("RuleSpot", results.Add);
            sdk.OnAdCallback("Other|0");
            sdk.OnAdCallback("");
            sdk.OnAdCallback(message);
            sdk.OnAdCallback("RuleSpot|0");
        }
        // One result per round: "|0" and a bare spot name count as watched, "|1" and "|x" as not;
        // the other spot, the empty message and the repeat add nothing.
        Assert.Equal(new[] { true, false, true, false }, results);
    }

    [Fact]
    public void SavedPlayerAndSettingsComeBackFromTheirFiles()
    {
        Scene();
        string file = Path.Combine(Application.persistentDataPath, "GameData.json");
        // An empty save file makes a fresh PlayerData start from defaults.
        File.WriteAllText(file, "");
        var fresh = new PlayerData();
        fresh.Init();
        var blank = fresh.playerData.playerInfo;
        // Defaults: no coins or score, dinosaur 1 at multiplier 1, and only dinosaur 1 unlocked.
        Assert.Equal((0, 0, 1, 1, 0), (blank.coin, blank.score, blank.dinasourId, blank.scoreScale, blank.highScore));
        Assert.Equal(new[] { 1 }, blank.unLockDinasours);

        (blank.coin, blank.score, blank.dinasourId, blank.highScore, blank.scoreScale) = (1234, 5678, 7, 900, 3);
        (blank.nickName, blank.play, blank.continueFail) = ("Rex", 4, 2);
        blank.unLockDinasours.Add(7);
        // SaveData writes the changed record; a second instance reads it back field for field.
        fresh.SaveData();
        var loaded = new PlayerData();
        loaded.Init();
        var info = loaded.playerData.playerInfo;
        Assert.Equal((1234, 5678, 7, 900, 3), (info.coin, info.score, info.dinasourId, info.highScore, info.scoreScale));
        Assert.Equal(("Rex", 4, 2), (info.nickName, info.play, info.continueFail));
        Assert.Equal(new[] { 1, 7 }, info.unLockDinasours);

        var settings = SettingData.Instance;
        var (language, quality) = (settings.settingData.language, settings.PlayerSettingQualityLevel);
        (settings.settingData.musicVol, settings.settingData.soundVol) = (0.25f, 0.75f);
        settings.settingData.language = LanguageType.Chinese;
        settings.PlayerSettingQualityLevel = DevicesQualityLevel.Low;
        settings.SaveData();
        // A new SettingData reads the saved file; the quality set through
        // PlayerSettingQualityLevel comes back as forceSetQualityLevel.
        var reread = new SettingData().settingData;
        Assert.Equal((0.25f, 0.75f, LanguageType.Chinese, DevicesQualityLevel.Low),
            (reread.musicVol, reread.soundVol, reread.language, reread.forceSetQualityLevel));
        (settings.settingData.language, settings.PlayerSettingQualityLevel) = (language, quality);
        // The old language and quality are saved again so later tests and runs start from them;
        // the volumes stay at 0.25 and 0.75.
        settings.SaveData();
    }

    [Fact]
    public void NamesAreRefusedWhenEmptyLongerThan14OrContainingABannedWord()
    {
        var words = SensitiveWordData.Instance;
        // Banned words match regardless of case and anywhere in the name.
        Assert.True(words.isVaild("Rex the King"));
        Assert.False(words.isVaild("ADMIN"));
        Assert.False(words.isVaild("xxShitxx"));
        Assert.False(words.isVaild("我是管理员"));

        Scene();
        Info.nickName = "Old";
        // The main menu from its prefab; its name field is edited as a player would.
        var menu = Load<MainMenuPanel>("UI/Panel/MainMenuPanel");
        foreach (var (name, tip) in new[] { ("", "NameEmpty"), ("ABCDEFGHIJKLMNO", "NameTooLong"), ("MyAdmin", "NameSensitive") })
        {
            // The tip text is cleared so each case's tip is seen fresh.
            TipsTool.Instance.tipsTxt.text = "";
            menu.inputName.text = name;
            menu.OnNameEndEditChanged();
            // Each refused name keeps the saved name, puts it back in the field and shows the tip
            // for its reason.
            Assert.Equal(("Old", "Old", LanguageData.Instance.GetText(tip)), (Info.nickName, menu.inputName.text, TipsTool.Instance.tipsTxt.text));
        }
        // Fourteen characters is the longest accepted name.
        menu.inputName.text = "ABCDEFGHIJKLMN";
        menu.OnNameEndEditChanged();
        Assert.Equal("ABCDEFGHIJKLMN", Info.nickName);
    }

    [Fact]
    public void LotterySectorsPayTheirPrizes()
    {
        var player = Scene();
        var lottery = Load<LotteryPanel>("UI/Panel/LotteryPanel");
        // Init comes first; onSpinComplete is private and takes the sector index.
        lottery.Init();
        void Land(int sector) => Call(lottery, "onSpinComplete", sector);

        // Sectors 0 and 4 pay 1500 together; sector 2 pays nothing and shows its tip text.
        Info.coin = 0;
        Land(0);
        Land(4);
        Assert.Equal(1500, Info.coin);
        Land(2);
        Assert.Equal((1500, "谢谢惠顾"), (Info.coin, TipsTool.Instance.tipsTxt.text));

        foreach (int sector in new[] { 3, 7 })
        {
            // Sectors 3 and 7 set the AddPropByLottery flag to 1; it is reset before each and
            // after, so it does not carry over.
            PlayerPrefs.SetInt("AddPropByLottery", 0);
            Land(sector);
            Assert.Equal(1, PlayerPrefs.GetInt("AddPropByLottery"));
        }
        PlayerPrefs.SetInt("AddPropByLottery", 0);

        // At level 3 (level attack 10) the boost keeps the level attack.
        player.BaseScoreCount = 250;
        foreach (int sector in new[] { 1, 5 })
        {
            // Each boost sets attack to the table's base attack plus the level attack 10 plus what
            // it was before.
            int attack = player.dinosaurMove.attack;
            Land(sector);
            Assert.Equal(SelfAnimalData.Instance.GetAttack(1) + 10 + attack, player.dinosaurMove.attack);
        }
        // Neither boost pays coins.
        Assert.Equal(1500, Info.coin);

        // With a locked hero left, sector 6 unlocks one.
        Info.unLockDinasours = new List<int> { 1 };
        Land(6);
        Assert.Equal(2, Info.unLockDinasours.Count);

        // An owned hero pays coins by tier: hero 5 costs 3000, paid as 3500.
        Info.unLockDinasours = Enumerable.Range(1, 12).ToList();
        // Finds the first seed whose first Range(2, 13) is 5 and reseeds with it, so the hero
        // drawn is 5: 1500 + 3500 = 5000.
        int seed = Enumerable.Range(0, 1000).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.Range(2, 13) == 5; });
        UnityEngine.Random.InitState(seed);
        Land(6);
        Assert.Equal(5000, Info.coin);
        // Back to one hero so later tests start from it.
        Info.unLockDinasours = new List<int> { 1 };

        // A spin turns the wheel seven times and more before it stops on the drawn sector.
        lottery.Spin(true);
        // Nine seconds at 30 frames; each frame's change is wrapped into -180..180 before summing,
        // so passing 0 counts right: 350 to 10 gives (10 - 350 + 540) % 360 - 180 = 20.
        float turned = 0, last = lottery.lottery.transform.eulerAngles.z;
        for (int i = 0; i < 9 * 30; i++)
        {
            Host.Frame();
            float angle = lottery.lottery.transform.eulerAngles.z;
            turned += Math.Abs((angle - last + 540) % 360 - 180);
            last = angle;
        }
        Assert.InRange(turned, 7 * 360, 8 * 360);
    }

    [Fact]
    public void EffectsShowAfterTheirDelayAgainWhenReplayedAndLeaveWithTheirParent()
    {
        Scene();
        // The pool is driven by calling LateUpdateFrame directly at 1/30 s a step, so its time
        // passes only in Frames.
        var effects = GamePSPool.Instance;
        // The param holds psTrans for the instance played; it is cleared once the effect is
        // recycled.
        var played = new GamePSParam("RuleEffect", 0.5f, Vector3.one);
        void Frames(float seconds)
        {
            for (int i = 0; i < seconds * 30; i++)
            {
                effects.LateUpdateFrame(1 / 30f);
            }
        }
        effects.PlayPS(played);
        var first = played.psTrans;
        Frames(0.2f);
        Assert.True(first.gameObject.activeSelf);
        Frames(0.5f);
        // After 0.7 s in all the effect was recycled and the param lets go of it.
        Assert.Null(played.psTrans);
        // Replaying the same param spawns and shows it again.
        effects.PlayPS(played);
        Frames(0.2f);
        Assert.True(played.psTrans.gameObject.activeSelf);
        Frames(0.5f);

        // Destroyed with its parent, the effect leaves the list when its recycle time is up.
        var parent = new GameObject("EffectParent").transform;
        effects.PlayPS(new GamePSParam("RuleEffect", 0.5f, parent));
        Frames(0.2f);
        // Host.Frame lets the parent's Destroy complete before the pool keeps counting.
        Object.Destroy(parent.gameObject);
        Host.Frame();
        Frames(0.5f);
        // Nothing under RuleEffect is left to recycle: the dead entry was dropped when its time
        // came.
        Assert.False(effects.TryRecycle("RuleEffect"));
    }

    [Fact]
    public void ResultsBankCoinsWithRecordMaxLevelAndDestroyBonusesAndKeepStreaks()
    {
        // Destroy bonus rate: 0 below 250, then 0.1 more for each further 250, up to 0.5 at 1250.
        float[] rates = new[] { 249, 250, 499, 500, 750, 1000, 1249, 1250 }.Select(DataProperyTool.GetDestoryAddCoin).ToArray();
        Assert.Equal(new[] { 0f, 0.1f, 0.1f, 0.2f, 0.3f, 0.4f, 0.4f, 0.5f }, rates);

        var player = Scene(8); // MaxLevel 10, the table's top
        (Info.coin, Info.score, Info.highScore, Info.play) = (0, 0, 100, 0);
        (Info.roundDestroy, Info.allDestroy, Info.continueFail) = (10, 5, 2);
        // Round sets the private rank and the player's round figures, then runs the private
        // SetData.
        var results = Load<GameOverPanel>("UI/Panel/GameOverPanel");

        void Round(int rank, int score, int coins, int baseScore, int destroyed)
        {
            SetField(results, "selfRank", rank);
            (player.ScoreCount, player.CoinCount, player.BaseScoreCount, player.DestroyCount) = (score, coins, baseScore, destroyed);
            Call(results, "SetData");
        }

        Round(1, 300, 100, 99999, 600);
        // 100 coins * (1 + 0.5 record + 0.5 max level + 0.2 for 600 destroyed)
        Assert.Equal((220, "220"), (Info.coin, results.coinTxt.text));
        // 300 beats the record of 100 and is added to the total score; one more game played.
        Assert.Equal((300, 300, 1), (Info.highScore, Info.score, Info.play));
        // Best round destroys: 600 replaces 10; all-time: 5 + 600.
        Assert.Equal((600, 605), (Info.roundDestroy, Info.allDestroy));
        // Rank 1 is a win: the win streak starts and the loss streak of 2 resets.
        Assert.Equal((1, 0), (Info.continueWin, Info.continueFail));

        // Tying the record, below max level and with no destroys, the 10 coins come without bonus:
        // 220 + 10 = 230.
        Round(1, 300, 10, 1900, 0);
        Assert.Equal((230, 2, 0), (Info.coin, Info.continueWin, Info.continueFail));

        // Rank 3 is a loss; 249 destroys earn no rate, so +10 coins; total score 300 + 300 + 50 =
        // 650; best round stays 600; all-time 605 + 249 = 854; the win streak resets.
        Round(3, 50, 10, 0, 249);
        Assert.Equal((240, 300, 650, 3), (Info.coin, Info.highScore, Info.score, Info.play));
        Assert.Equal((600, 854), (Info.roundDestroy, Info.allDestroy));
        Assert.Equal((0, 1), (Info.continueWin, Info.continueFail));
    }
}
