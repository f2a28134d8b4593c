using System.Text.RegularExpressions;

namespace Game.Tests;

/// <summary>
/// Jobs 9-16 of JOBS.md, each played from examples/Play in its own process as a player would, with
/// a seed (and, where a job needs progress, a written save) that makes the run repeat exactly; the
/// asserts read what the screens show.
/// </summary>
public class ArenaAndMenuJobTests
{
    /// <summary>From the menu to the end of the round's 3-2-1 countdown.</summary>
    const string Start = "click MainMenuPanel OnStartBtnClick\nwait 7.6\n";

    /// <summary>Steering east and back west for two seconds: the player stays on a short beat.</summary>
    const string Pace = "drag 300 0\nwait 1\ndrag -300 0\nwait 1\n";

    record Dino(int Rank, string Name, int Score, string Prop);

    /// <summary>The dinosaur lines of a `show` in a round, best first.</summary>
    static List<Dino> Dinos(string show)
    {
        return Regex.Matches(show, @"^  (\d+)\. (\S+) \(.*?\) \| score (\d+) \| level \d+ \| prop (\w+)", RegexOptions.Multiline)
            .Select(m => new Dino(int.Parse(m.Groups[1].Value), m.Groups[2].Value, int.Parse(m.Groups[3].Value), m.Groups[4].Value)).ToList();
    }

    static Dino You(string show) => Dinos(show).Single(d => d.Name == "Player");

    static string Value(string text, string member)
    {
        var m = Regex.Match(text, "^ *" + Regex.Escape(member) + ": (.*)$", RegexOptions.Multiline);
        Assert.True(m.Success, $"no {member} in:\n{text}");
        return m.Groups[1].Value;
    }

    static (int X, int Z) Tank(string show)
    {
        var m = Regex.Match(show, @"^  Tank at (-?\d+),(-?\d+)$", RegexOptions.Multiline);
        Assert.True(m.Success, "no tank in:\n" + show);
        return (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
    }

    static double Distance((int X, int Z) a, (int X, int Z) b) => Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Z - b.Z, 2));

    [Fact]
    public void Props_SmashedBoxGrantsBomb_RouletteStopsOnIt_BlastsSmashForScore()
    {
        // Seed 1: heading back south through the rings, the player smashes an item box at rank 1.
        const string commands = Start + "wait 8\ndrag 0 -300\nwait 1.5\nshow\nwait 1\nshow GameUIPanel\n#use\nwait 0.5\nshow\nshow GameUIPanel\nwait 3\nshow\n";
        var used = new PlayRun().Run(commands.Replace("#use", "click GameUIPanel UsePropClick"), seed: 1);
        var kept = new PlayRun().Run(commands, seed: 1);

        Assert.Equal("Bomb", You(PlayRun.After(used, "show")).Prop);
        Assert.Equal("on", Value(PlayRun.After(used, "show GameUIPanel"), "usePropGO"));
        Assert.Equal("None", You(PlayRun.After(used, "show", 2)).Prop);
        Assert.Equal("off", Value(PlayRun.After(used, "show GameUIPanel", 2), "usePropGO"));
        Assert.Equal("Bomb", You(PlayRun.After(kept, "show", 2)).Prop);
        // The five blasts trail the player and smash what the body only brushes past.
        int before = You(PlayRun.After(used, "show", 2)).Score;
        Assert.Equal(before, You(PlayRun.After(kept, "show", 2)).Score);
        Assert.True(You(PlayRun.After(used, "show", 3)).Score > You(PlayRun.After(kept, "show", 3)).Score + 200, used);
    }

    [Fact]
    public void TanksAndHelicopters_AfterEnoughPlaysTankPatrolsStopsToFireAndBulletsCostScore()
    {
        // One play so far: the tank (one play, 20 s) comes out, the helicopter (two plays) does not.
        var run = PlayRun.WithSave("\"play\":1");
        var output = run.Run(Start + "drag 0 -300\nwait 1.5\n" + string.Concat(Enumerable.Repeat(Pace, 5)) + "show\n" +
            string.Concat(Enumerable.Repeat(Pace, 3)) + "show\n" + Pace + "show\n" + Pace + Pace + "show\n" +
            "click ContractPanel OnCloseBtnClick\n" + Pace + "show\n" + Pace + Pace + "wait 1\nshow\n", seed: 1);

        var early = PlayRun.After(output, "show");
        Assert.DoesNotContain("Tank at", early);
        var patrol1 = Tank(PlayRun.After(output, "show", 2));
        var patrol2 = Tank(PlayRun.After(output, "show", 3));
        Assert.True(Distance(patrol1, patrol2) > 8, output);
        // The first hit: the score drops and the contract offer pauses the round.
        var hit = PlayRun.After(output, "show", 4);
        Assert.Contains("ContractPanel", hit);
        Assert.True(You(hit).Score < You(PlayRun.After(output, "show", 3)).Score, output);
        var firing = PlayRun.After(output, "show", 5);
        Assert.True(Distance(Tank(hit), Tank(firing)) < 3, output);
        Assert.True(You(firing).Score < You(hit).Score, output);
        // Past the helicopter's 30 s (27 s of play), still no helicopter.
        Assert.True(double.Parse(Regex.Match(PlayRun.After(output, "show", 6), @"round: ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) < 92.5, output);
        Assert.DoesNotContain("Helicopter at", output);
    }

    [Fact]
    public void Rivals_SevenNamedNpcsScoreByStreakScaleSteerInTheArenaFightAndFireTheirProps()
    {
        // Three wins in a row: every NPC is hard (multiplier 1) and gains 1 + 2 x 0.1 of its base score.
        // The player runs north out of the arena; shows at 4, 6, 20, 60 and 100 s of the round.
        const string close = "click ContractPanel OnCloseBtnClick\n";
        var output = PlayRun.WithSave("\"continueWin\":3").Run(Start + "wait 4\nshow\nwait 2\nshow\n" + close + "wait 14\nshow\n" + close +
            "wait 40\nshow\n" + close + "wait 40\nshow\n", seed: 1);
        var shows = Enumerable.Range(1, 5).Select(i => PlayRun.After(output, "show", i)).ToArray();
        var rivals = shows.Select(s => Dinos(s).Where(d => d.Name != "Player").ToDictionary(d => d.Name)).ToArray();

        Assert.Equal(7, rivals[0].Count);
        // Trees, rocks and houses give 10, 25 and 50: an NPC's are 12, 30 and 60.
        Assert.Contains(rivals[0].Values, d => d.Score > 0);
        Assert.All(rivals[..2].SelectMany(r => r.Values), d => Assert.Equal(0, d.Score % 6));
        // They steer round the rings all round: still near the centre, smashing for score...
        foreach (var show in shows[3..])
        {
            var at = Regex.Matches(show, @"^  \d+\. (\S+) .*\| at (-?\d+),(-?\d+) \| scale", RegexOptions.Multiline);
            Assert.Equal(7, at.Count);
            Assert.All(at, m => Assert.True(Distance((int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)), (0, 0)) < 70, show));
        }
        Assert.All(rivals[2].Values, d => Assert.True(rivals[3][d.Name].Score > d.Score, shows[2] + shows[3]));
        Assert.True(rivals[4].Values.Sum(d => d.Score) > rivals[3].Values.Sum(d => d.Score), shows[3] + shows[4]);
        // ...and meeting each other: the smaller lose a share of their score.
        Assert.Contains(rivals[3].Values, d => rivals[4][d.Name].Score < d.Score);
        Assert.Contains(Enumerable.Range(0, 4), i => rivals[i].Values.Any(d => d.Prop != "None" && rivals[i + 1][d.Name].Prop == "None"));
    }

    [Fact]
    public void Hud_TopThreeOwnRankNameLabelsAndEdgePointers()
    {
        var output = new PlayRun().Run(Start + "wait 4\nshow\nshow GameUIPanel\nwait 8\nclick ContractPanel OnCloseBtnClick\nwait 12\nshow\nshow GameUIPanel\n", seed: 2);
        foreach (int n in new[] { 1, 2 })
        {
            var dinos = Dinos(PlayRun.After(output, "show", n));
            var hud = PlayRun.After(output, "show GameUIPanel", n);
            var scores = dinos.Select(d => d.Score).OrderByDescending(s => s).ToList();
            for (int i = 0; i < 3; i++)
            {
                Assert.Contains($"No.<color=white>{i + 1}</color>  {scores[i]}</color>", Value(hud, $"rankItems[{i}].textInfo"));
            }
            var you = dinos.Single(d => d.Name == "Player");
            Assert.EndsWith($">{you.Rank}</color>  {you.Score}\"", Value(hud, "selfRankItem.textInfo"));
            Assert.Equal("off", Value(hud, $"dinosaurPosItems[{you.Rank - 1}]"));
        }
        // Near the start, rivals within 50 carry name labels with their place.
        var near = PlayRun.After(output, "show GameUIPanel");
        var labels = Regex.Matches(near, @"nameItems\[(\d)\]\.textName: ""(\S+)""").ToList();
        Assert.NotEmpty(labels);
        var names = Dinos(PlayRun.After(output, "show")).Select(d => d.Name).ToList();
        Assert.All(labels, m =>
        {
            Assert.Contains(m.Groups[2].Value, names);
            Assert.Equal($"\"{int.Parse(m.Groups[1].Value) + 1}\"", Value(near, $"nameItems[{m.Groups[1].Value}].textRank"));
        });
        // Later, the player far north of the arena: every rival has an edge pointer with its place,
        // no labels, and one pointer leads to the nearest item box.
        var far = PlayRun.After(output, "show GameUIPanel", 2);
        int self = You(PlayRun.After(output, "show", 2)).Rank - 1;
        foreach (int i in Enumerable.Range(0, 8).Where(i => i != self))
        {
            Assert.Equal($"\"{i + 1}\"", Value(far, $"dinosaurPosItems[{i}].textId"));
            Assert.Equal("off", Value(far, $"nameItems[{i}]"));
        }
        Assert.Equal("sprite none", Value(far, "propPosItem.imgLabel"));
    }

    [Fact]
    public void DoubleScore_DoublesCoinsForItsTime_SkippedVideoTakesThemBack()
    {
        // Seed 1: the player smashes its way off the arena within the 15 s of double coins.
        var commands = "ad skip\nset GameMgr maxGamePlayTime 20\n" + Start + "show GameUIPanel\n#double\nwait 0.5\nshow GameUIPanel\nshow TopInfoPanel\nwait 13\nshow\nwait 2\nshow TopInfoPanel\nwait 6\nshow GameOverPanel\nshow\n";
        var output = new PlayRun().Run(commands.Replace("#double", "click GameUIPanel DoubleScoreClick"), seed: 1);
        var plain = new PlayRun().Run(commands, seed: 1);

        // Its button shows at play and hides once clicked; the top bar shows the x2 mark.
        Assert.Equal("on", Value(PlayRun.After(output, "show GameUIPanel"), "doubleScoreGo"));
        Assert.Equal("off", Value(PlayRun.After(output, "show GameUIPanel", 2), "doubleScoreGo"));
        Assert.Equal("on", Value(PlayRun.After(output, "show TopInfoPanel"), "doubleScoreGO"));
        int coins = int.Parse(Regex.Match(PlayRun.After(output, "show"), @"coins (\d+) \| at").Groups[1].Value);
        int plainCoins = int.Parse(Regex.Match(PlayRun.After(plain, "show"), @"coins (\d+) \| at").Groups[1].Value);
        Assert.True(plainCoins > 0, plain);
        Assert.Equal(2 * plainCoins, coins);
        Assert.Equal("off", Value(PlayRun.After(output, "show TopInfoPanel", 2), "doubleScoreGO"));
        // The results' video was skipped: the doubled coins go back, so none are banked.
        Assert.Equal("\"0\"", Value(PlayRun.After(output, "show GameOverPanel"), "coinTxt"));
        Assert.Contains("| coins 0 |", PlayRun.After(output, "show", 2));
        Assert.NotEqual("\"0\"", Value(PlayRun.After(plain, "show GameOverPanel"), "coinTxt"));
    }

    [Fact]
    public void Results_RanksBonusesBadgeDoubleRewardAndContinueBankTheRound()
    {
        var run = new PlayRun();
        var output = run.Run("set GameMgr maxGamePlayTime 20\n" + Start + "wait 19.85\nshow\nwait 1\nshow GameOverPanel\nwait 1.5\nshow GameOverPanel\n" +
            "wait 2\nshow GameOverPanel\nclick GameOverPanel OnDoubleClickAward\nwait 1\nshow GameOverPanel\n" +
            "click GameOverPanel OnSpinClick\nwait 0.5\nshow\nclick LotteryPanel CloseClick\nwait 0.5\nshow GameOverPanel\n" +
            "click GameOverPanel OnHideBtnClick\nwait 1\nshow\nshow TopInfoPanel\n", seed: 1);
        var end = Dinos(PlayRun.After(output, "show"));
        var you = end.Single(d => d.Name == "Player");
        int roundCoins = int.Parse(Regex.Match(PlayRun.After(output, "show"), @"coins (\d+) \| at").Groups[1].Value);
        int banked = (int)(roundCoins * 1.5); // first round: new record bonus, x1.5

        var shown = PlayRun.After(output, "show GameOverPanel");
        Assert.Equal($"sprite zi-{you.Rank}m-en", Value(shown, "imgWin"));
        Assert.Equal($"\"{you.Score}\"", Value(shown, "scoreTxt"));
        Assert.Equal($"\"{banked}\"", Value(shown, "coinTxt"));
        Assert.Equal("off", Value(shown, "continueSmallBtnGO"));
        // The timeline: bonus row and best-score badge.
        var bonuses = PlayRun.After(output, "show GameOverPanel", 2);
        Assert.Equal("\"New record bonus\"", Value(bonuses, "coinAddItemList[0].rewardTxt"));
        Assert.Equal("on", Value(bonuses, "imgHighScore"));
        // Then the ranking rows, the lottery and a way on without the video.
        var ranks = PlayRun.After(output, "show GameOverPanel", 3);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal($"\"No.{i + 1}\"", Value(ranks, $"rankItems[{i}].textRank"));
            Assert.Equal($"\"{end[i].Name}\"", Value(ranks, $"rankItems[{i}].textName"));
            Assert.Equal($"\"{end[i].Score}\"", Value(ranks, $"rankItems[{i}].textScore"));
        }
        Assert.Equal("on", Value(ranks, "lotteryBtnGo"));
        Assert.Equal("on", Value(ranks, "continueSmallBtnGO"));
        // The double-reward video banks the coins once more.
        var doubled = PlayRun.After(output, "show GameOverPanel", 4);
        Assert.Equal($"\"{2 * banked}\"", Value(doubled, "coinTxt"));
        Assert.Equal("on", Value(doubled, "continueBigBtnGO"));
        // The wheel opens over the results; closing it returns to them as they were.
        Assert.StartsWith("panels: GameOverPanel, LotteryPanel\n", PlayRun.After(output, "show", 2));
        Assert.Equal(doubled, PlayRun.After(output, "show GameOverPanel", 5));
        // Continue: back on the menu, the top bar showing the banked totals.
        Assert.StartsWith("panels: TopInfoPanel, MainMenuPanel\n", PlayRun.After(output, "show", 3));
        Assert.Contains("music: Music_Menu |", PlayRun.After(output, "show", 3));
        var top = PlayRun.After(output, "show TopInfoPanel");
        Assert.Equal($"\"{2 * banked}\"", Value(top, "textCoin"));
        Assert.Equal($"\"{you.Score}\"", Value(top, "textScore"));
        var saved = File.ReadAllText(Path.Combine(run.SaveDir, "GameData.json"));
        Assert.Contains($"\"coin\":{2 * banked},", saved);
        Assert.Contains($"\"highScore\":{you.Score},", saved);
        Assert.Contains("\"play\":1,", saved);
        Assert.Contains(you.Rank == 1 ? "\"continueWin\":1,\"continueFail\":0" : "\"continueWin\":0,\"continueFail\":1", saved);
    }

    [Fact]
    public void DinosaurSelect_ItemsShowPriceMissionAndDots_TipsCompare_BuyWithCoins()
    {
        var output = PlayRun.WithSave("\"coin\":2000,\"play\":5,\"unLockDinasours\":[1]").Run("wait 3\nclick MainMenuPanel OnDinosaurBtnClick\nshow DinosaurPanel\n" +
            "click DinosaurItem:2 OnItemClick\nwait 0.5\nshow DinosaurPanel\nclick DinosaurPanel OnBuyBtnClick\nwait 0.5\nshow\n", seed: 1);

        var list = PlayRun.After(output, "show DinosaurPanel");
        Assert.Equal("on", Value(list, "dinosaurItems[0].imgUse"));
        Assert.Equal("off", Value(list, "dinosaurItems[0].imgLock"));
        // Price 1500 and mission "5 rounds" met: red dots; the mission of 60 smashed and price 3000 not.
        Assert.EndsWith(">1500\"", Value(list, "dinosaurItems[1].textPrice"));
        Assert.Equal("\"Play 5 rounds\"", Value(list, "dinosaurItems[2].textPrice"));
        Assert.Equal("\"Destroy 60 in one round\"", Value(list, "dinosaurItems[3].textPrice"));
        Assert.EndsWith(">3000\"", Value(list, "dinosaurItems[4].textPrice"));
        foreach (var (item, dot) in new[] { (1, "on"), (2, "on"), (3, "off"), (4, "off") })
        {
            Assert.Equal("on", Value(list, $"dinosaurItems[{item}].imgLock"));
            Assert.Equal(dot, Value(list, $"dinosaurItems[{item}].imgCanGet"));
        }
        // Triceratops: same size and speed, more attack.
        var picked = PlayRun.After(output, "show DinosaurPanel", 2);
        Assert.Equal(new[] { "off", "on", "off" }, Enumerable.Range(0, 3).Select(i => Value(picked, $"tips[{i}]")));
        Assert.Equal("\"Buy 1500\"", Value(picked, "textBtnBuy"));
        Assert.Equal("\"2000/1500\"", Value(picked, "textUnLockProgress"));
        Assert.Equal("on", Value(picked, "btnBuy"));

        var bought = PlayRun.After(output, "show");
        Assert.Contains("NewDinosaurPanel", bought);
        Assert.Contains("| coins 500 |", bought);
        Assert.Contains("| dinosaur 2 Triceratops | unlocked 1,2 |", bought);

        // With no coins the buy button is greyed out, and its click is refused.
        var poor = new PlayRun().Run("wait 3\nclick MainMenuPanel OnDinosaurBtnClick\nclick DinosaurItem:2 OnItemClick\nwait 0.5\nshow DinosaurPanel\n" +
            "click DinosaurPanel OnBuyBtnClick\nwait 0.5\nshow\n", seed: 1);
        Assert.Equal("on, not interactable", Value(PlayRun.After(poor, "show DinosaurPanel"), "btnBuy"));
        Assert.StartsWith("! OnBuyBtnClick: btnBuy is not interactable", PlayRun.After(poor, "click DinosaurPanel OnBuyBtnClick"));
        Assert.Contains("| coins 0 | best 0 | multiplier x1 | dinosaur 1 Little Rex | unlocked 1 |", PlayRun.After(poor, "show"));
    }

    [Fact]
    public void NewDinosaur_CoinVideoAddsCoins_ContinueSetsMultiplierToUnlockCount()
    {
        // Five rounds played: the Stegosaurus mission is met and unlocked from its item.
        var output = PlayRun.WithSave("\"coin\":1100,\"play\":5,\"unLockDinasours\":[1]").Run("wait 3\nclick MainMenuPanel OnDinosaurBtnClick\n" +
            "click DinosaurItem:3 OnItemClick\nclick DinosaurPanel OnUnLockBtnClick\nwait 0.5\nshow NewDinosaurPanel\n" +
            "click NewDinosaurPanel CoinRewardClick\nwait 0.6\nshow\nshow NewDinosaurPanel\nclick NewDinosaurPanel OnContinueClick\n" +
            "show DinosaurPanel\nwait 1.5\nshow\nshow TopInfoPanel\n" +
            "click DinosaurItem:2 OnItemClick\nclick DinosaurPanel OnBuyBtnClick\nwait 0.5\nshow NewDinosaurPanel\n", seed: 1);

        var panel = PlayRun.After(output, "show NewDinosaurPanel");
        Assert.Equal("on", Value(panel, "showDinasour.dinasourModelGO"));
        Assert.Equal("on", Value(panel, "coinRewadBtnGo"));
        Assert.Contains("| coins 1600 | best 0 | multiplier x1 | dinosaur 3 Stegosaurus | unlocked 1,3 |", PlayRun.After(output, "show"));
        var rewarded = PlayRun.After(output, "show NewDinosaurPanel", 2);
        Assert.Equal("off", Value(rewarded, "coinRewadBtnGo"));
        Assert.Equal("on", Value(rewarded, "continueBigBtnGo"));
        // Continue: the item's unlock effect, then the multiplier flies to the top bar.
        Assert.Equal("on", Value(PlayRun.After(output, "show DinosaurPanel"), "dinosaurItems[2].effUnLock"));
        var after = PlayRun.After(output, "show", 2);
        Assert.DoesNotContain("NewDinosaurPanel", after);
        Assert.Contains("| multiplier x2 |", after);
        Assert.Equal("\"X2\"", Value(PlayRun.After(output, "show TopInfoPanel"), "textScoreScale"));
        // The next new dinosaur offers its video again, and a small continue button beside it.
        var next = PlayRun.After(output, "show NewDinosaurPanel", 3);
        Assert.Equal(("on", "off", "on"), (Value(next, "coinRewadBtnGo"), Value(next, "continueBigBtnGo"), Value(next, "continueSmallBtnGo")));
    }
}
