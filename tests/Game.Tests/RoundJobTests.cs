/*
 * Plays whole rounds through PlayRun, which starts the Play program in a fresh process with a
 * fixed seed, pipes it a script of commands and returns everything it printed. Each test builds
 * its script from Start plus waits, drags, taps, clicks and show commands, then cuts the output
 * with PlayRun.After by command and occurrence and reads fields with Dinos, Value and Number.
 * Tests that call Run twice on one PlayRun share its save folder, so the second process loads what
 * the first one banked. The asserted numbers hold only for the given seed and the exact wait
 * timings.
 */
using System.Text.RegularExpressions;

namespace Game.Tests;

/// <summary>
/// Jobs 1-8 of JOBS.md, each played from examples/Play in its own process as a player would, with
/// a seed that makes the round repeat exactly; the asserts read what the screens show.
/// </summary>
public class RoundJobTests
{
    /// <summary>
    /// No wait follows the click, so each script times the matchmaking and the countdown itself.
    /// </summary>
    const string Start = "click MainMenuPanel OnStartBtnClick\n";

    record Dino(int Score, int Level, int X, int Z, double Scale);

    /// <summary>The dinosaur lines of a `show` in a round, by name.</summary>
    static Dictionary<string, Dino> Dinos(string show)
    {
        // A dinosaur line is two spaces, a rank, a name without spaces, a bracketed part, then
        // score and level, lazily up to "| at X,Z", then greedily up to the last "| scale S" at
        // the line's end. Names become the keys, so ToDictionary throws if two dinosaurs share a
        // name. The scale is parsed with the invariant culture so that "1.5" reads the same under
        // any locale.
        return Regex.Matches(show, @"^  \d+\. (\S+) \(.*?\) \| score (\d+) \| level (\d+) .*?\| at (-?\d+),(-?\d+).* \| scale ([\d.]+)$", RegexOptions.Multiline)
            .ToDictionary(m => m.Groups[1].Value, m => new Dino(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value),
                int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value), double.Parse(m.Groups[6].Value, System.Globalization.CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// The member is escaped, so brackets and dots in names like matchItems[0].textName match
    /// literally; any indent is allowed. The rest of the line is returned with its quotes, which is
    /// why strings are compared as "\"Rexy\"".
    /// </summary>
    static string Value(string text, string member)
    {
        var m = Regex.Match(text, "^ *" + Regex.Escape(member) + ": (.*)$", RegexOptions.Multiline);
        Assert.True(m.Success, $"no {member} in:\n{text}");
        return m.Groups[1].Value;
    }

    /// <summary>
    /// Parses the first capture group of the first match, so each pattern passed in needs exactly
    /// that group around the digits.
    /// </summary>
    static int Number(string text, string pattern)
    {
        var m = Regex.Match(text, pattern);
        Assert.True(m.Success, $"no {pattern} in:\n{text}");
        return int.Parse(m.Groups[1].Value);
    }

    [Fact]
    public void StartUp_LoadingBarFillsThenMenuShowsSavedTotals()
    {
        // Both Run calls below use this one instance, so the second process starts up from the
        // save that the first round left behind.
        var play = new PlayRun();
        // A short round banks some coins and a best score.
        var saved = PlayRun.After(play.Run("set GameMgr maxGamePlayTime 10\n" + Start + "wait 19\nshow\n"), "show");
        // Each pattern pulls one number out of the status line of the show; the multiplier is read
        // here so the menu's X label can be checked against it later.
        int coins = Number(saved, @"coins (\d+) \|"), best = Number(saved, @"best (\d+)"), multiplier = Number(saved, @"multiplier x(\d+)");
        Assert.True(coins > 0 && best > 0, saved);

        // No wait comes first, so the first show catches the loading screen. The waits of 0.5 and
        // 0.6 s then catch the bar part-way through and finally the menu.
        var output = play.Run("show\nshow LoadingPanel\nwait 0.5\nshow LoadingPanel\nwait 0.6\nshow\nshow TopInfoPanel\nshow ShowTipsBar\n");
        Assert.Contains("LoadingPanel", PlayRun.After(output, "show"));
        Assert.Contains("music: none | ads not ready", PlayRun.After(output, "show"));
        Assert.Equal("\"80%\"", Value(PlayRun.After(output, "show LoadingPanel"), "textProgress"));
        Assert.InRange(Number(PlayRun.After(output, "show LoadingPanel", 2), @"textProgress: ""(\d+)%"""), 85, 95);
        var menu = PlayRun.After(output, "show", 2);
        Assert.StartsWith("panels: TopInfoPanel, MainMenuPanel\n", menu);
        Assert.Contains("music: Music_Menu | ads ready", menu);
        var top = PlayRun.After(output, "show TopInfoPanel");
        Assert.Equal($"\"{coins}\"", Value(top, "textCoin"));
        Assert.Equal($"\"{best}\"", Value(top, "textScore"));
        Assert.Equal($"\"X{multiplier}\"", Value(top, "textScoreScale"));
        // The tip bubble waits for a held tips button.
        Assert.Equal("off", Value(PlayRun.After(output, "show ShowTipsBar"), "noteTipsGO"));
    }

    [Fact]
    public void Rename_ValidNameSurvivesRestart_BadNamesShowTipAndRestoreIt()
    {
        var play = new PlayRun();
        play.Run("set MainMenuPanel inputName Rexy\nclick MainMenuPanel OnNameEndEditChanged\n");
        // Each bad name is paired with the tip it should raise; the name is quoted in the set
        // command, so the empty one reaches the game as an empty string.
        var bad = new[] { ("", "The name cannot be empty"), ("ABCDEFGHIJKLMNO", "The name is too long"), ("BigAdmin", "The name contains a banned word") };
        var output = play.Run("show MainMenuPanel\n" + string.Concat(bad.Select(b =>
            $"set MainMenuPanel inputName \"{b.Item1}\"\nclick MainMenuPanel OnNameEndEditChanged\nshow TipsTool\nshow MainMenuPanel\nwait 2\n")) + "show\n");

        Assert.Equal("\"Rexy\"", Value(PlayRun.After(output, "show MainMenuPanel"), "inputName"));
        // The first show MainMenuPanel comes before the bad names, so bad name i is checked in
        // TipsTool show i + 1 and in MainMenuPanel show i + 2.
        for (int i = 0; i < bad.Length; i++)
        {
            var tip = PlayRun.After(output, "show TipsTool", i + 1);
            Assert.Equal("on", Value(tip, "itemBarTransform"));
            Assert.Equal($"\"{bad[i].Item2}\"", Value(tip, "tipsTxt"));
            Assert.Equal("\"Rexy\"", Value(PlayRun.After(output, "show MainMenuPanel", i + 2), "inputName"));
        }
        Assert.Contains("player: Rexy |", PlayRun.After(output, "show"));
    }

    [Fact]
    public void Matchmaking_CardsTurnSearchingGrows_CloseReturnsToMenu()
    {
        // The second Start waits 4.3 s, long enough for all eight cards to have turned, whereas
        // the first show comes at once when only one has.
        var output = new PlayRun().Run("wait 1.5\n" + Start + "show MatchPanel\nwait 0.6\nshow MatchPanel\nclick MatchPanel OnCloseClick\nwait 7\nshow\n" +
            Start + "wait 4.3\nshow MatchPanel\nwait 4\nshow\n");

        var first = PlayRun.After(output, "show MatchPanel");
        // The eight distinct "textName" lines prove eight different names are on the cards.
        Assert.Equal(8, Regex.Matches(first, @"textName: ""\w+""").Select(m => m.Value).Distinct().Count());
        Assert.Equal(7, Regex.Matches(first, "imgNone: on").Count);
        // The one card already turned over must be the player's own, framed.
        var turned = Regex.Match(first, @"matchItems\[(\d)\]\.infoObj: on").Groups[1].Value;
        Assert.Equal("\"Player\"", Value(first, $"matchItems[{turned}].textName"));
        Assert.Equal("on", Value(first, $"matchItems[{turned}].imgFrame"));
        Assert.Equal("\"Searching\"", Value(first, "textSearch"));
        Assert.Equal("\"Searching...\"", Value(PlayRun.After(output, "show MatchPanel", 2), "textSearch"));

        var closed = PlayRun.After(output, "show");
        Assert.StartsWith("panels: TopInfoPanel, MainMenuPanel\n", closed);
        Assert.DoesNotContain("round:", closed);

        var again = PlayRun.After(output, "show MatchPanel", 3);
        Assert.Equal(8, Regex.Matches(again, "infoObj: on").Count);
        var cards = Regex.Matches(again, @"textName: ""(\w+)""").Select(m => m.Groups[1].Value).Order();
        // Both sides are sorted, so only the set of names matters: the cards name exactly the
        // dinosaurs of the round that follows.
        Assert.Equal(Dinos(PlayRun.After(output, "show", 2)).Keys.Order(), cards);
    }

    [Fact]
    public void PlayRound_CountdownThenAllMove_DragSteers_ClockWarnsAndEnds()
    {
        // Timing traced: after 4.6 s, shows one second apart catch 3, 2 and 1. Another 1.05 s
        // gives 119.9 s left, and the drag plus 2 s gives 117.9. After the tap, 2 s and 6 s more,
        // then 50.4 s, leaves about 59.5 s for the first warning and 29.5 after 30 more. The final
        // 31 s outlasts the round.
        var output = new PlayRun().Run(Start + "wait 4.6\nshow GameUIPanel\nwait 1\nshow GameUIPanel\nwait 1\nshow GameUIPanel\nwait 1.05\nshow\n" +
            "drag 300 0\nwait 2\nshow\ntap 540 200\nwait 2\nshow\nwait 6\nshow\nwait 50.4\nshow GameUIPanel\nwait 30\nshow GameUIPanel\nwait 31\nshow\n");

        for (int i = 0; i < 3; i++)
        {
            var hud = PlayRun.After(output, "show GameUIPanel", i + 1);
            for (int j = 0; j < 3; j++)
            {
                // Exactly one countdown image is on per step: image j only in HUD show j + 1.
                Assert.Equal(i == j ? "on" : "off", Value(hud, $"imgTimes[{j}]"));
            }
        }
        var begin = PlayRun.After(output, "show");
        var later = PlayRun.After(output, "show", 2);
        Assert.Contains("round: 119.9 s left", begin);
        Assert.Contains("music: Music_Play |", begin);
        Assert.Contains("round: 117.9 s left", later);
        // Moved is the fourth show, 10 s after the first (2 + 2 + 6).
        var (from, to, moved) = (Dinos(begin), Dinos(later), Dinos(PlayRun.After(output, "show", 4)));
        Assert.Equal(8, from.Count);
        // A rival that starts beside a house stands to smash it first.
        Assert.All(from, d => Assert.NotEqual((d.Value.X, d.Value.Z), (moved[d.Key].X, moved[d.Key].Z)));
        // Heading north at the start, the player turns east with the drag.
        Assert.True(to["Player"].X - from["Player"].X > 10 && Math.Abs(to["Player"].Z - from["Player"].Z) < 3, begin + later);
        // A tap after the drag steers toward the tap point, below the player on the screen.
        var tapped = Dinos(PlayRun.After(output, "show", 3));
        Assert.True(to["Player"].Z - tapped["Player"].Z > 10 && Math.Abs(tapped["Player"].X - to["Player"].X) < 8, later + PlayRun.After(output, "show", 3));

        var warn59 = PlayRun.After(output, "show GameUIPanel", 4);
        // tips[2] is the one-minute warning and tips[1] the thirty-second one; only the current
        // warning is on.
        Assert.Equal(("on", "off"), (Value(warn59, "tips[2]"), Value(warn59, "tips[1]")));
        var warn29 = PlayRun.After(output, "show GameUIPanel", 5);
        Assert.Equal(("off", "on"), (Value(warn29, "tips[2]"), Value(warn29, "tips[1]")));
        var end = PlayRun.After(output, "show", 5);
        Assert.StartsWith("panels: TopInfoPanel, GameOverPanel\n", end);
        Assert.DoesNotContain("round:", end);
    }

    [Fact]
    public void SmashObstacles_ScoreAndCountsRise()
    {
        // The player runs north through the rings and out of the arena; the obstacles' coming back
        // is a rule test, as the rivals keep smashing.
        var output = new PlayRun().Run(Start + "wait 7.6\nshow\nwait 8\nshow\n");
        string before = PlayRun.After(output, "show"), smashed = PlayRun.After(output, "show", 2);
        // At the start the standing count equals the total and nothing has been destroyed, which
        // gives the baseline for the later show.
        int total = Number(before, @"of (\d+) standing");
        Assert.Equal(total, Number(before, @"obstacles: (\d+) of"));
        Assert.Equal(0, Number(before, @"destroyed (\d+)"));

        int destroyed = Number(smashed, @"destroyed (\d+)"), score = Dinos(smashed)["Player"].Score;
        Assert.True(destroyed > 0, smashed);
        // A tree gives 10; more means rocks or houses, tougher than the attack, fell to attack hits.
        Assert.True(score > 10 * destroyed, smashed);
        Assert.True(Number(smashed, @"obstacles: (\d+) of") <= total - destroyed, smashed);
    }

    [Fact]
    public void Grow_LevelAndScaleFollowTheTableAsScoreRises()
    {
        // The level is the number of thresholds at or below the score: a score of 720 passes 0,
        // 100, 250, 450 and 700, giving level 5 and scale[4], which is 1.8.
        int[] minScore = { 0, 100, 250, 450, 700, 1000, 1400, 1900, 2500, 3200 };
        double[] scale = { 1, 1.2, 1.4, 1.6, 1.8, 2, 2.3, 2.6, 3, 3.4 };
        // A Star Giant (attack 30, max level 10) laps the rings as a dodecagon, 24 s a lap; the cap
        // at the dinosaur's max level is a rule test.
        var play = PlayRun.WithSave("\"dinasourId\":12,\"unLockDinasours\":[1,12]");
        // Twelve drags at 30-degree steps, each held 2 s, make the 24 s lap; for example k = 3
        // gives "drag 0 -300".
        var lap = string.Concat(Enumerable.Range(0, 12).Select(k =>
            $"drag {(int)Math.Round(300 * Math.Cos(k * Math.PI / 6))} {(int)Math.Round(-300 * Math.Sin(k * Math.PI / 6))}\nwait 2\n"));
        // Four laps, each ending by closing any contract offer and taking a show, so the player is
        // sampled four times as it grows.
        var output = play.Run(Start + "wait 8\n" + string.Concat(Enumerable.Repeat(lap + "click ContractPanel OnCloseBtnClick\nshow\n", 4)), seed: 5);

        var levels = new List<int>();
        for (int i = 1; i <= 4; i++)
        {
            var player = Dinos(PlayRun.After(output, "show", i))["Player"];
            int level = minScore.Count(s => s <= player.Score);
            Assert.Equal((level, scale[level - 1]), (player.Level, player.Scale));
            levels.Add(level);
        }
        // The run must cross at least three levels and reach level 4, so the table check above is
        // not met by one level only.
        Assert.True(levels.Distinct().Count() >= 3 && levels.Max() >= 4, output);
    }

    [Fact]
    public void Coins_CollectedCountedWithPopup_WiderAfterRangeVideo()
    {
        // Runs a fresh game with the given pre-round commands, catches the "+N" pickup popup at
        // 13.5 s, then 2 s later checks that the top bar's coin text matches the round's coin
        // count.
        int Collected(string before)
        {
            var output = new PlayRun().Run(before + Start + "wait 13.5\nshow TopInfoPanel\nwait 2\nshow\nshow TopInfoPanel\n");
            Assert.Matches(@"^""\+[1-9]\d*""$", Value(PlayRun.After(output, "show TopInfoPanel"), "curScoreText"));
            int coins = Number(PlayRun.After(output, "show"), @"coins (\d+) \| at");
            Assert.Equal($"\"{coins}\"", Value(PlayRun.After(output, "show TopInfoPanel", 2), "textCoin"));
            return coins;
        }

        int plain = Collected("");
        // The range video is clicked on the menu before the round starts, and its 0.1 s wait lets
        // it take effect.
        int wide = Collected("click MainMenuPanel CoinDoubleRangeOnClick\nwait 0.1\n");
        Assert.True(plain > 0 && wide > plain, $"{plain} coins, {wide} with the wider range");
    }

    [Fact]
    public void Fights_LoserLosesShare_FirstLossOpensContract_VideoEnlarges_BiggerWins()
    {
        // Seed 2: running north, the player (20) meets Zoe just as her house falls (50); then, bigger
        // after the video, it catches her again.
        var output = new PlayRun().Run(Start + "wait 12.1\nshow\nwait 0.5\nshow\nwait 1\nshow\nclick ContractPanel OnWatchVideo\nwait 0.1\nshow\n" +
            "wait 3.75\nshow\nwait 0.25\nshow\n", seed: 2);
        // d[k] and shows[k] are the (k + 1)th show of the run.
        var shows = Enumerable.Range(1, 6).Select(i => PlayRun.After(output, "show", i)).ToArray();
        var d = shows.Select(Dinos).ToArray();

        Assert.DoesNotContain("ContractPanel", shows[0]);
        Assert.Equal((20, 0), (d[0]["Player"].Score, d[0]["Zoe"].Score));
        // Same size, so the higher score wins: 15% of the player's 20.
        Assert.Contains("ContractPanel", shows[1]);
        // Still touching while the contract panel pauses the round, they do not fight again.
        Assert.All(d[1..3], s => Assert.Equal((17, 53), (s["Player"].Score, s["Zoe"].Score)));
        // Though 1 s passes between these two shows, the round clock has not moved, which is the
        // pause.
        Assert.Equal(Regex.Match(shows[1], @"round: [\d.]+").Value, Regex.Match(shows[2], @"round: [\d.]+").Value);

        Assert.DoesNotContain("ContractPanel", shows[3]);
        // The contract video raises the player's scale to 1.5 while Zoe keeps hers, so size now
        // decides the next fight.
        Assert.Equal(1.5, d[3]["Player"].Scale);

        // Now bigger, the player takes 15% of Zoe's 63; she loses it and is thrown on north.
        Assert.Equal((17, 63), (d[4]["Player"].Score, d[4]["Zoe"].Score));
        // Worked numbers: 15% of 63 is 9.45, taken as 9, so the player goes from 17 to 26 and Zoe
        // from 63 to 54; earlier, 15% of 20 moved 3 points, giving 17 and 53.
        Assert.Equal((26, 54), (d[5]["Player"].Score, d[5]["Zoe"].Score));
        // Zoe's Z grows by more than 3 within 0.25 s, which is the throw north.
        Assert.True(d[5]["Zoe"].Z - d[4]["Zoe"].Z > 3, shows[4] + shows[5]);
    }
}
