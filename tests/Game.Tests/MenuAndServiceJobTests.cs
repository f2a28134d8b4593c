/*
 * Drives the game through PlayRun scripts of typed commands (wait, click, set, show, ad, quit) and
 * checks the printed output. PlayRun.After returns the text a given command printed, with an
 * optional count to pick a later occurrence. Each assertion therefore reads only the state that
 * one show or wait reported. Reusing one PlayRun across several Run calls keeps saved data between
 * them, which is how restarts are played. The second class builds components directly, moves time
 * with Host.Frame and Host.Run, and reads tables and static helpers; its Collection keeps it from
 * running in parallel with the other in-process tests.
 */
using System.Collections;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Game.Tests;

/// <summary>Jobs 17-21 of JOBS.md, played through examples/Play as a player types them.</summary>
public class MenuAndServiceJobTests
{
    /// <summary>
    /// Opening shared by the lottery job: three seconds of start-up, a tap on the main menu's spin
    /// button, then a second for the lottery panel to open.
    /// </summary>
    const string OpenLottery = "wait 3\nclick MainMenuPanel OnSpinClick\nwait 1\n";

    [Fact]
    public void Lottery_first_spin_free_then_by_video_lands_on_the_drawn_sector_and_pays()
    {
        // The fixed seed makes both spins draw the same sectors on every run, so exact stop angles
        // can be asserted; each wait 9 gives a spin time to finish before the panel is shown.
        string output = new PlayRun().Run(OpenLottery + """
            show LotteryPanel
            click LotteryPanel Spin true
            wait 9
            show LotteryPanel
            show
            click LotteryPanel Spin false
            wait 9
            show LotteryPanel
            show TipsTool
            click LotteryPanel CloseClick
            wait 1
            show
            """, seed: 10);

        // The panel as first opened, before any spin: the free button is up and the video button
        // hidden, since no free spin has been used yet.
        string before = PlayRun.After(output, "show LotteryPanel");
        Assert.Contains("freeBtns: on", before);
        Assert.Contains("videoBtns: off", before);
        // Sector 6 of eight (centre at -292.5°) is the new hero: dinosaur 10 joins the unlocked ones.
        Assert.Contains("lottery: on, angle 67.5", PlayRun.After(output, "show LotteryPanel", 2));
        // Angles read back in the 0 to 360 range, so sector 6's centre at -292.5° shows as 67.5;
        // with eight 45° sectors, sector k sits at -(45k + 22.5)°. Once the free spin is spent,
        // the spin-again-by-video button is offered.
        Assert.Contains("againVideobtns: on", PlayRun.After(output, "show LotteryPanel", 2));
        Assert.Contains("| unlocked 1,10 |", PlayRun.After(output, "show"));
        // The video spin stops on sector 5 (-247.5°), the attack boost.
        Assert.Contains("[Analytics] RewardVideoAD {UseLottery=request}", output);
        // Sector 5: -(45 × 5 + 22.5) = -247.5°, read back as 112.5.
        Assert.Contains("lottery: on, angle 112.5", PlayRun.After(output, "show LotteryPanel", 3));
        // The attack-boost prize confirms itself with this tip text.
        Assert.Contains("tipsTxt: \"玩家人物攻击力已增加完毕\"", PlayRun.After(output, "show TipsTool"));
        // After CloseClick only the top bar and the main menu remain in the panel list.
        Assert.Contains("panels: TopInfoPanel, MainMenuPanel\n", PlayRun.After(output, "show", 2));
    }

    [Fact]
    public void Settings_sliders_and_buttons_set_the_audio_and_are_kept()
    {
        // One PlayRun serves both runs, so whatever the first run saves is read again by the
        // second.
        var play = new PlayRun();
        // Start-up, then the top bar's settings button, then a second for the panel to open.
        const string open = "wait 3\nclick TopInfoPanel OnSettingPanelBtnClick\nwait 1\n";
        // A slider's move reaches the panel as its MusicVolChange, as the prefab wires it.
        string first = play.Run(open + """
            set SettingPanel musicSlider 0.3
            click SettingPanel MusicVolChange
            click SettingPanel OnMusicJia
            click SettingPanel OnSoundJian
            show
            click SettingPanel OnCloseBtnClick
            quit
            """);
        // A fresh start that only reads: the audio line and the sliders must come from what the
        // first run saved before quit.
        string second = play.Run(open + "show\nshow SettingPanel\n");

        // Sliders run opposite to volume: slider 0.3 is music 0.7, + makes it 0.8; - takes sound to 0.9.
        Assert.Contains("audio: music 0.8 | sound 0.9\n", PlayRun.After(first, "show"));
        Assert.Contains("audio: music 0.8 | sound 0.9\n", PlayRun.After(second, "show"));
        string panel = PlayRun.After(second, "show SettingPanel");
        // Restored sliders show 1 minus the saved volume: 1 - 0.8 = 0.2 for music, 1 - 0.9 = 0.1
        // for sound.
        Assert.Contains("musicSlider: value 0.2\n", panel);
        Assert.Contains("soundSlider: value 0.1\n", panel);
    }

    [Fact]
    public void Menu_videos_give_coins_up_to_the_daily_limit_and_widen_the_next_rounds_coin_range()
    {
        // One menu video for coins plus a second for its reward to arrive; repeated to count
        // toward the daily limit.
        string gift = "click MainMenuPanel CoinGiftBtnClick\nwait 1\n";
        string output = new PlayRun().Run("wait 3\n" + gift + gift + gift + gift + "show MainMenuPanel\n" + gift + """
            show MainMenuPanel
            show
            click MainMenuPanel CoinDoubleRangeOnClick
            wait 1
            show MainMenuPanel
            click MainMenuPanel OnStartBtnClick
            wait 9
            show
            """);

        // Four gifts leave the button visible; after the fifth it is hidden, so the limit in force
        // here is five.
        Assert.Contains("coinGiftBtnGO: on", PlayRun.After(output, "show MainMenuPanel"));
        Assert.Contains("coinGiftBtnGO: off", PlayRun.After(output, "show MainMenuPanel", 2));
        // Five gifts of 500 coins each: 5 × 500 = 2500.
        Assert.Contains("| coins 2500 |", PlayRun.After(output, "show"));
        // The double-range video turns its active marker on, and the round started next reports
        // the widened range.
        Assert.Contains("coinDoubleRangeActiveGO: on", PlayRun.After(output, "show MainMenuPanel", 3));
        Assert.Contains("| your coin range 30\n", PlayRun.After(output, "show", 2));
    }

    [Fact]
    public void Saved_progress_and_preferences_survive_a_restart()
    {
        // One PlayRun for both runs, so the quit in the first saves what the second loads.
        var play = new PlayRun();
        // A coin gift and a free spin (500 coins with this seed) in the first run.
        play.Run("wait 3\nclick MainMenuPanel CoinGiftBtnClick\nwait 1\nclick MainMenuPanel OnSpinClick\nwait 1\nclick LotteryPanel Spin true\nwait 9\nquit\n");
        // The restarted game opens the lottery again to see whether the used free spin was
        // remembered.
        string output = play.Run("wait 3\nshow\nshow TopInfoPanel\n" + "click MainMenuPanel OnSpinClick\nwait 1\nshow LotteryPanel\n");

        // 500 from the gift plus 500 from the free spin: the player data and the top bar's text
        // both read 1000.
        Assert.Contains("| coins 1000 |", PlayRun.After(output, "show"));
        Assert.Contains("textCoin: \"1000\"", PlayRun.After(output, "show TopInfoPanel"));
        string lottery = PlayRun.After(output, "show LotteryPanel");
        // The free spin stays spent across the restart, so only the video spin is offered.
        Assert.Contains("freeBtns: off", lottery);
        Assert.Contains("videoBtns: on", lottery);
    }

    [Fact]
    public void Ads_route_through_the_sdk_callbacks_and_native_messages_set_their_values()
    {
        var play = new PlayRun();
        // The init-coin message is sent before start-up ends; ad skip makes the next video fail
        // and ad watch lets later ones succeed; the two Set messages change the limits before the
        // second gift.
        string output = play.Run("""
            click LorbetraSdkUtil OnAddInitCoint 300
            wait 3
            ad skip
            click MainMenuPanel CoinGiftBtnClick
            wait 1
            show
            show TopInfoPanel
            ad watch
            click LorbetraSdkUtil SetCoinGiftLitmit 1
            click LorbetraSdkUtil SetTryDinosaurLitmit 4
            click MainMenuPanel CoinGiftBtnClick
            wait 1
            show
            show MainMenuPanel
            """);

        // Start-up shows the main panel, which logs its CPAD event.
        Assert.Contains("[Analytics] CPAD {MainPanel_Show=show}", output);
        Assert.Contains("[Analytics] RewardVideoAD {CoinGift=request}", PlayRun.After(output, "click MainMenuPanel CoinGiftBtnClick"));
        // The first wait 1 prints the skipped video's callback: it reports False and logs no
        // success event, so nothing is paid.
        string skipped = PlayRun.After(output, "wait 1");
        Assert.Contains("[Log] CoinGiftCallback False", skipped);
        Assert.DoesNotContain("success", skipped);
        // The init coins arrive during start-up and reach the player and the top bar.
        Assert.Contains("| coins 300 |", PlayRun.After(output, "show"));
        Assert.Contains("textCoin: \"300\"", PlayRun.After(output, "show TopInfoPanel"));
        // The second gift's watched video reports success.
        Assert.Contains("[Analytics] RewardVideoAD {CoinGift=success}", PlayRun.After(output, "wait 1", 2));
        string after = PlayRun.After(output, "show", 2);
        // 300 init coins plus the 500-coin gift.
        Assert.Contains("| coins 800 |", after);
        // The native messages' values land on the app line; with limit 1 this single paid gift
        // already reaches it, which is why the button is hidden next.
        Assert.Contains("app: init coin 300 | coin gift limit 1 | try limit 4", after);
        Assert.Contains("coinGiftBtnGO: off", PlayRun.After(output, "show MainMenuPanel"));
        // Once per save: kept over a restart, a second message adds nothing.
        string again = play.Run("click LorbetraSdkUtil OnAddInitCoint 300\nwait 3\nshow\n");
        // The restarted run logs that the init coins were already given, and the coins stay at
        // 800.
        Assert.Contains("[Log] allready GiveInitCoin", again);
        Assert.Contains("| coins 800 |", PlayRun.After(again, "show"));
    }
}

/// <summary>Jobs 22 and 23: the components and the data readers, called in this process.</summary>
[Collection("InProcess")]
public class MenuAndServiceComponentTests
{
    /// <summary>
    /// A bare GameObject carrying just the requested component, named so failures can tell objects
    /// apart.
    /// </summary>
    static T Make<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Instantiates the Resources prefab whose name equals the component's type name and returns
    /// that component from its root.
    /// </summary>
    static T FromPrefab<T>() where T : Component => Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name)).GetComponent<T>();

    [Fact]
    public void Localisation_quality_model_views_and_empty_raycast_area_show_what_they_should()
    {
        // The text, image and prefab-image localisers resolve their keys through the language
        // table, whose rows are checked in the table test.
        var text = Make<TextMeshProUGUI>("Name");
        text.gameObject.AddComponent<LocalizeTxt>().key = "Dino1";
        var image = Make<Image>("Title");
        image.gameObject.AddComponent<LocalizeImg>().keyStr = "Dino2";
        var prefabImage = Make<Image>("Logo");
        var logo = prefabImage.gameObject.AddComponent<LocalizePrefabImg>();
        // Named sprites, so the assertion can tell which language's one was chosen.
        logo.cn_sprite = new Sprite { name = "cn" };
        logo.en_sprite = new Sprite { name = "en" };
        // SettingData is a shared singleton; the old quality level is kept and put back below so
        // later tests see it unchanged.
        var settings = SettingData.Instance;
        var oldQuality = settings.PlayerSettingQualityLevel;
        settings.PlayerSettingQualityLevel = DevicesQualityLevel.High;
        var shadow = Make<QualityControl>("Shadow");
        // The shadow stays active while the player's quality is at least Mid: on at High and Mid,
        // off at Low.
        shadow.showQuality = DevicesQualityLevel.Mid;
        var area = Make<EmptyRaycaseArea>("Area");
        // One frame lets the new components run their start-up work before anything is read.
        Host.Frame();

        Assert.Equal("Little Rex", text.text);
        Assert.Equal("Triceratops", image.sprite.name);
        Assert.Equal("en", prefabImage.sprite.name);
        Assert.True(shadow.gameObject.activeSelf);
        settings.PlayerSettingQualityLevel = DevicesQualityLevel.Low;
        Assert.False(shadow.gameObject.activeSelf);
        settings.PlayerSettingQualityLevel = DevicesQualityLevel.Mid;
        Assert.True(shadow.gameObject.activeSelf);
        settings.PlayerSettingQualityLevel = oldQuality;
        // Graphic keeps its generated mesh in a private field; reflection reads its positions
        // list, which must be empty because the raycast area draws nothing.
        object mesh = typeof(Graphic).GetField("mesh", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(area);
        Assert.Empty((IList)mesh.GetType().GetField("positions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mesh));

        var models = Make<ModelCameraManager>("ModelCamera");
        models.modelCamera = Make<Camera>("Camera");
        // With orthographic size 5, the two models below stand at y = -5, spread to x = -2.5 and
        // 2.5 at depth 12.
        models.modelCamera.orthographicSize = 5;
        models.Init();
        var views = new List<RawImage> { Make<RawImage>("View0"), Make<RawImage>("View1") };
        List<Transform> shown = null;
        // The callback receives the placed model transforms, each parented to the model camera.
        models.ShowModels(new List<string> { "1", "2" }, views, list => shown = list);
        Assert.Equal(new[] { new Vector3(-2.5f, -5, 12), new Vector3(2.5f, -5, 12) }, shown.Select(t => t.localPosition));
        Assert.All(shown, t => Assert.Same(models.modelCamera.transform, t.parent));
        // Each of the two views shows its own half of the camera image: view 1 takes u from 0.5
        // with width 0.5.
        Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), views[1].uvRect);
    }

    [Fact]
    public void Pop_ups_red_dots_relays_and_animated_helpers_follow_their_input()
    {
        var fps = Make<FPSCheck>("FPS");
        var label = fps.gameObject.AddComponent<ShowFPSLabel>();
        label.fpsText = Make<Text>("FPSText");
        var wheel = Make<CRotate>("Wheel");
        // At 90 degrees a second, 0.4 + 1.6 = 2 seconds of Host.Run turn the wheel to 180.
        wheel.speed = 90;
        var button = Make<BreathBtnAnimation>("Button");
        // The tip, coin and note pop-ups come from their prefabs so their child objects are wired.
        var tips = FromPrefab<TipsTool>();
        var coins = FromPrefab<AddCoinEffect>();
        FromPrefab<ShowTipsBar>();
        var note = Make<TipsButton>("Info");
        tips.ShowTip("hello");
        coins.PlayCoinAdd(500);
        // Pressing the info button shows the note pop-up with the DinosaurTips text until the
        // pointer is released.
        note.OnPointerDown(new PointerEventData(null));

        // 0.4 seconds in, the breathing button is at scale 1.4 and both timed pop-ups show their
        // content.
        Host.Run(0.4f);
        Assert.Equal(1.4f, button.transform.localScale.x, 2);
        Assert.True(tips.itemBarTransform.gameObject.activeSelf);
        Assert.Equal("hello", tips.tipsTxt.text);
        Assert.True(coins.itemBarTransform.gameObject.activeSelf);
        Assert.Equal("+500", coins.coinText.text);
        Assert.True(ShowTipsBar.Instance.noteTipsGO.activeSelf);
        Assert.Equal(LanguageData.Instance.GetText("DinosaurTips"), ShowTipsBar.Instance.noteDescTxt.text);
        note.OnPointerUp(new PointerEventData(null));
        Assert.False(ShowTipsBar.Instance.noteTipsGO.activeSelf);
        // By 2 seconds in, both timed pop-ups have hidden themselves.
        Host.Run(1.6f);
        Assert.Equal(180f, wheel.transform.localEulerAngles.z, 1);
        Assert.False(tips.itemBarTransform.gameObject.activeSelf);
        Assert.False(coins.itemBarTransform.gameObject.activeSelf);
        // The label reports about 30, the rate Host.Run steps at.
        Assert.Equal(30f, float.Parse(label.fpsText.text), 1);

        // Red dots: a parent shows while any child does; clearing it clears its children.
        var dots = new[] { new GameObject("RootDot"), new GameObject("DotA"), new GameObject("DotB") };
        // The root dot is its own p1 parent; DotA and DotB are p2 dots under p1. Setting p2 lights
        // both children and, through them, the root; hiding DotB alone leaves the root lit because
        // DotA is still on.
        TrackPointMgr.Instance.RegistTrackPoint(dots[0], TrackPointType.p1, TrackPointType.p1);
        TrackPointMgr.Instance.RegistTrackPoint(dots[1], TrackPointType.p2, TrackPointType.p1);
        var second = TrackPointMgr.Instance.RegistTrackPoint(dots[2], TrackPointType.p2, TrackPointType.p1);
        TrackPointMgr.Instance.SetTrackPoint(TrackPointType.p2, true);
        second.Show(false);
        Assert.Equal(new[] { true, true, false }, dots.Select(d => d.activeSelf));
        // Clearing p1 turns off the root and both p2 children.
        TrackPointMgr.Instance.ClearAllTrackPoint(TrackPointType.p1);
        Assert.DoesNotContain(true, dots.Select(d => d.activeSelf));
        // A parent set itself keeps its dot when a child is hidden.
        TrackPointMgr.Instance.SetTrackPoint(TrackPointType.p1, true);
        // DotA stays off from the clear; the root stays on because p1 was set directly.
        second.Show(false);
        Assert.Equal(new[] { true, false, false }, dots.Select(d => d.activeSelf));

        var adaptor = Make<EventAdaptor>("Adaptor");
        var pointer = new PointerEventData(null);
        var relayed = new List<string>();
        // Every public event of the adaptor gets a handler that records the event's name and
        // whether the sender and pointer data arrived unchanged.
        var events = typeof(EventAdaptor).GetEvents();
        foreach (var e in events)
        {
            e.AddEventHandler(adaptor, new Action<EventAdaptor, PointerEventData>((s, d) => relayed.Add(e.Name + (s == adaptor && d == pointer))));
        }
        foreach (var e in events)
        {
            // Each event is raised through the method named like it with its first letter replaced
            // by O; every record must end in True, in event order.
            typeof(EventAdaptor).GetMethod("O" + e.Name.Substring(1)).Invoke(adaptor, new object[] { pointer });
        }
        Assert.Equal(events.Select(e => e.Name + "True"), relayed);
    }

    [Fact]
    public void Tables_read_their_rows_and_the_id_probability_bezier_and_camera_rules_hold()
    {
        // Row counts and cells of the bundled tables; the unlock, prefab and text values are used
        // by other tests too.
        Assert.Equal(12, SelfAnimalData.Instance.GetDataRow());
        Assert.Equal(UnLockType.Play, SelfAnimalData.Instance.GetUnLockType(3));
        Assert.Equal("Triceratops", SelfAnimalData.Instance.GetPrefabName(2));
        Assert.Equal(new Vector3(0, 15.5f, -7.3f), DinosaurLevelData.Instance.GetCameraDistance(2));
        Assert.Equal(1.2f, DinosaurLevelData.Instance.GetBodyScale(2));
        Assert.True(PlanetObjData.Instance.GetSmoke(103));
        Assert.Equal(20f, PlanetObjData.Instance.GetRebornTime(102));
        Assert.Equal(PropType.ElectricityNet, PropData.Instance.GetPropType(2));
        Assert.Equal("Little Rex", LanguageData.Instance.GetText("Dino1"));
        Assert.Equal("shit", SensitiveWordData.Instance.GetProperty("Name", 2));
        Assert.Equal("Leo", AINameData.Instance.GetENName(2));
        Assert.Equal(new Vector3(12, 180, 0), GameOverCameraData.Instance.GetCameraAngle(1));
        Assert.Equal(117, AnimatorData.Instance.GetLastFrame(3));
        Assert.False(AnimatorData.Instance.GetLoop(4));
        Assert.Equal("AttackEvent", AnimatorEventData.Instance.GetFunctionName(2));
        Assert.Equal(0.4f, AnimatorEventData.Instance.GetTime(2));
        Assert.Equal("Coin", AudioData.Instance.GetName(2));
        Assert.False(AudioData.Instance.GetLoopMode(2));

        // Id ranges: animals up to 99, plants from 101 but not 200, chests from 201; 100 and 200
        // fall in neither.
        Assert.True(IdTool.IsAnimalId(99) && !IdTool.IsAnimalId(100));
        Assert.True(IdTool.IsPlantId(101) && !IdTool.IsPlantId(100) && !IdTool.IsPlantId(200));
        Assert.True(IdTool.IsChestId(201) && !IdTool.IsChestId(200));
        // EnemyIdToBossId returns the boss id as a string, which must parse to a boss-animal id.
        Assert.True(IdTool.IsBossAnimalId(int.Parse(IdTool.EnemyIdToBossId(12))));
        // IsItemId takes both a string and an int: "45" is an item id, 46 is not.
        Assert.True(IdTool.IsItemId("45") && !IdTool.IsItemId(46));

        // Seeding Unity's generator makes the 2000 draws repeatable.
        UnityEngine.Random.InitState(7);
        // Weights 1, 3 and 0: index 1 should win about 3/4 of 2000, so 1500 ± 100, and the
        // zero-weight index 2 never.
        var picks = Enumerable.Range(0, 2000).Select(_ => ProbabilityMgr.GetRand(new List<float> { 1, 3, 0 })).ToList();
        Assert.DoesNotContain(2, picks);
        Assert.InRange(picks.Count(i => i == 1), 1400, 1600);
        // With only index 2 weighted, the draw must return it.
        Assert.Equal(2, ProbabilityMgr.GetRand(new List<int> { 0, 0, 5 }));

        Vector3 a = new Vector3(0, 0, 0), b = new Vector3(4, 8, 0), c = new Vector3(8, 0, 0);
        // Quadratic Bezier from a to c pulled toward b, sampled in 4 steps without the start
        // point; at t = 0.25: 2 × 0.25 × 0.75 × (4, 8) + 0.0625 × (8, 0) = (2, 3), and t = 1 gives
        // c itself.
        Assert.Equal(new[] { new Vector3(2, 3, 0), new Vector3(4, 4, 0), new Vector3(6, 3, 0), c }, BezierUtils.GetBeizerList(a, b, c, 4));

        var camera = DataProperyTool.GetCameraDistance(2, 3);
        // y and z are rounded to four places because the distance is computed in float.
        Assert.Equal((0, 18.9, -8.9045), (camera.x, Math.Round(camera.y, 4), Math.Round(camera.z, 4)));
        Assert.Equal(3, DataProperyTool.GetDinasourType(37));
    }
}
