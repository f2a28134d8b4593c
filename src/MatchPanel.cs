/*
 * Runs the matchmaking screen: Init builds eight cards once, and each Show fills them with
 * distinct random entries from GameMgr's list. Each card is revealed either at once or after a
 * random delay. A repeating timer animates the search text with dots, and Hide stops every timer
 * that Show started.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchPanel : BasePanel
{
    public Transform container;
    List<MatchItem> matchItems;
    public TMPro.TextMeshProUGUI textSearch;

    public readonly int dotCount = 6;

    long timer;
    List<long> turnTimers = new List<long>();
    public override void Init()
	{
        base.Init();
        matchItems = new List<MatchItem>();
        for (int i = 0; i < 8; i++)
        {
            var item = ResourcesManager.Instance.LoadUIItem("MatchItem").GetComponent<RectTransform>();
            item.SetParent(container);
            matchItems.Add(item.GetComponent<MatchItem>());
        }
    }

    /// <summary>
    /// Paired delay ranges in seconds. A reveal picks one of the three pairs and then a value
    /// inside it, so index 1 gives a delay between 0.7 and 3.
    /// </summary>
    List<float> mins = new List<float>() { 0.3f, 0.7f, 2f };
	List<float> maxs = new List<float>() { 2.2f, 3f, 4f };
    public override void Show(object param)
    {
        base.Show(param);

        ADInterface.Instance.SendADEvent(ADType.CPAD, ADSpot.Matching, 50);
        CollectInfoEvent.SendEvent(CollectEventType.Level_Matching);
        var list = new List<DinosaurInfoParam>(GameMgr.Instance.dinosourInfoList);
        for (int i = 0; i < matchItems.Count; i++)
        {
            // The chosen entry is removed at the end of each pass, so cards never repeat and the
            // list needs at least as many entries as there are cards.
            var dinosaurInfo = list[Random.Range(0, list.Count)];
            matchItems[i].Init(dinosaurInfo);
            var index = i;
            // Cards whose entry has ctlId 0 turn over at once. The others turn after a random
            // delay, and that timer is kept so Hide can stop it.
            if (dinosaurInfo.ctlId != 0)
            {
                var randomIndex = Random.Range(0, 3);
                turnTimers.Add(TimerMgr.StartSimpletTimer(Random.Range(mins[randomIndex], maxs[randomIndex]), () =>
                {
                    matchItems[index].Turn();
                }));
            }
            else
            {
                matchItems[index].TurnImmediate();
            }
            list.Remove(dinosaurInfo);
        }

        var curDotCount = 0;
        textSearch.text = LanguageData.Instance.GetText("Searching");
        timer = TimerMgr.StartRepeatTimer(0, 0.2f, int.MaxValue, () =>
        {
            // Ticks one to six each add a dot, and the seventh resets the text to plain Searching
            // and the count to zero, so the text cycles through seven states.
            if (++curDotCount > dotCount)
            {
                textSearch.text = LanguageData.Instance.GetText("Searching");
                curDotCount = 0;
            }
            else
            {
                textSearch.text += ".";
            }
        }, () =>
        {
        });
    }

    private void Update()
    {
    }

    public override void Hide()
    {
        base.Hide();
        // Stops the repeating timer, which would otherwise run int.MaxValue times, and the reveal
        // timers, so none turns a card of the next match.
        TimerMgr.StopTimer(timer);
        turnTimers.ForEach(TimerMgr.StopTimer);
        turnTimers.Clear();
    }

    public void OnCloseClick()
	{
        Hide();
        GameMgr.Instance.StopMatch();
        UIMgr.HidePanel(PanelType.MatchPanel);
        UIMgr.ShowPanel(PanelType.MainMenuPanel);
        UIMgr.ShowPanel(PanelType.TopInfoPanel);
    }
}
