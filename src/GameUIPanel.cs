/*
 * Drives the in-match HUD: a countdown intro, a live top-three ranking plus the player's own row,
 * edge markers that point at distant rivals and at the nearest prop box, floating name labels over
 * nearby NPCs, and a slot-machine strip that rolls to reveal a newly gained prop. Init must run
 * first, because it builds every pooled list that StartGameHandle and the per-frame updates index
 * into. StartGameHandle copies GameMgr's dinosaur list. LateUpdate then re-sorts that copy by
 * score each frame, so UI slot i shows whichever dinosaur holds rank i+1. FixedUpdate moves the
 * prop strip while StartRollItem has set isRoll.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class GameUIPanel : BasePanel
{
    /// <summary>
    /// Assigned in Init, not in Awake, so it stays null until the panel has been initialised.
    /// </summary>
    public static GameUIPanel Instance;
    public GameObject guideTipsGo;
    public GameObject doubleScoreGo;
    public GameObject usePropGO;
    public Image propImg;
    public List<GameObject> tips = new List<GameObject>();
    public List<GameObject> imgTimes = new List<GameObject>();
    public ParticleSystem tips1Ef;
    public GameObject rankItemContent;
    public List<RankItem> rankItems;
    public RankItem selfRankItem;
    public GameObject posItemContent;
    public List<DinosaurPosItem> dinosaurPosItems;
    /// <summary>
    /// Half-extents of the marker area, set in Init to 43% of posItemContent's width and 46% of its
    /// height; markers are clamped to ±width and ±hight.
    /// </summary>
    private float width;
    private float hight;
    private bool isRoll = true;
    /// <summary>
    /// Starting speed of the prop strip in local units per second; FixedUpdate slows it down toward
    /// a floor of 630.
    /// </summary>
    private readonly float maxRollSpeed = 2200f;
    /// <summary>
    /// Equals hight / width; CalculateItemPos uses it to decide whether a direction meets a side
    /// edge or the top or bottom edge.
    /// </summary>
    private float hwScale = 1f;
    private Vector3 currentVelocity = Vector3.zero;

    public GameObject nameItmeContent;
    public List<DinosaurNameItem> nameItems;
    /// <summary>
    /// Stays null until StartGameHandle sets it, which keeps LateUpdate idle before the match
    /// starts.
    /// </summary>
    private List<DinosaurControllerBase> dinosaurs;

    public Image bg1;//上部分背景
    public Image bg2;

    //滚动控件
    public GameObject ItemContent; //道具滚动条父类
    public List<ItemItem> itemItems; //道具子物体集合
    float rollSpeed; //道具滚动速度
    public float rollTime; //道具滚动时间
    /// <summary>
    /// Seconds since the current roll began; the strip cannot stop before this reaches 0.9.
    /// </summary>
    float curRollTime; //道具滚动时间
    CharacterMgr characterMgr;
    public GameObject propItemContent;
    public PropPosItem propPosItem;
    public GameObject itemEffPre;
    public GameObject itemBtnClickPre;
    private float curUpRankTime;
    public GameObject itemEff;
    public void StartGameHandle()
    {
        characterMgr = CharacterMgr.Instance;

        AudioManager.Instance.PlaySound(SoundName.Countdown);
        posItemContent.SetActive(false);
        rankItemContent.SetActive(false);
        nameItmeContent.SetActive(false);
        moreGameA.SetActive(false);
        selfRankItem.gameObject.SetActive(false);
        bg1.gameObject.SetActive(false);
        itemEffPre.gameObject.SetActive(false);
        propPosItem.gameObject.SetActive(false);

        Show();
        guideTipsGo.SetActive(true);
        // Copying the list means the per-frame sort reorders only this panel's view, not GameMgr's
        // list.
        dinosaurs = new List<DinosaurControllerBase>(GameMgr.Instance.dinosourList);


        tips[0].SetActive(true);

        tips1Ef.gameObject.SetActive(true);

        int timeCount = 0;


        // Each tick shows countdown image timeCount (0, then 1, then 2) with a pop. On completion
        // ShowTip(4) leaves only imgTimes[4] visible, or hides them all if there are fewer than
        // five; then the guide is removed and the name labels are bound.
        TimerMgr.StartRepeatTimer(0, 1, 3, () =>
        {
            ShowTip(timeCount);
            timeCount++;
        }, () =>
        {
            ShowTip(4);
            tips[0].SetActive(false);
            guideTipsGo.SetActive(false);
            tips1Ef.gameObject.SetActive(false);

            // Needs at least eight entries in dinosaurs; Init creates exactly eight name items.
            for (int i = 0; i < 8; i++)
            {
                nameItems[i].Init(dinosaurs[i]);
            }
            if (dinosaurs != null)
            {
                for (int i = 0; i < dinosaurs.Count; i++)
                {
                    UpdateName(dinosaurs, i);
                }
            }
        });


        // Fires at 3.6 s, after the countdown, and reveals the HUD; the lottery's AddPropByLottery
        // flag grants one damage prop at this point.
        TimerMgr.StartSimpletTimer(3.6f, () =>
        {
            nameItmeContent.SetActive(true);
            rankItemContent.SetActive(true);
            posItemContent.SetActive(true);
            selfRankItem.gameObject.SetActive(true);
            bg1.gameObject.SetActive(true);
            moreGameA.SetActive(BuildSetting.Instance.showMoreGame);

            if(PlayerPrefs.GetInt("AddPropByLottery", 0).Equals(1))
            {
                GetRandomProp();
            }
        });

        CollectInfoEvent.SendEvent(CollectEventType.Level_Start);
        
    }


    /// <summary>
    /// Finds the player's DinosaurMove. With one instance it is used as is; with several, the first
    /// that also carries a CharacterMgr is taken. If none exists, a failure tip is shown and no
    /// prop is added.
    /// </summary>
    void GetRandomProp()
    {
        DinosaurMove dinosourController = FindObjectOfType<DinosaurMove>();
        if(FindObjectsOfType<DinosaurMove>().Length > 1)
        {
            for(int i=0; i<FindObjectsOfType<DinosaurMove>().Length; i++)
            {
                if(FindObjectsOfType<DinosaurMove>()[i].GetComponent<CharacterMgr>())
                {
                    dinosourController = FindObjectsOfType<DinosaurMove>()[i];
                    break;
                }
            }
        }
        if (dinosourController == null)
        {
            TipsTool.Instance.ShowTip("获取道具失败");
            return;
        }
        dinosourController.dinosourController.dinosaurProp.AddDamageProp();
    }

    /// <summary>
    /// Builds pooled items from ResourcesManager: three NPC rank rows for ranks 1–3, eight
    /// direction markers, eight name labels, five strip cells and one prop marker. It also
    /// subscribes PlayTimeChange to the play-time event.
    /// </summary>
    public override void Init()
    {
        Instance = this;
        base.Init();
        GameMgr.Instance.PlayTimeChangeAction += PlayTimeChange;

        // For example, a 1000×500 content area gives width 430, hight 230 and hwScale ≈ 0.535.
        width = posItemContent.GetComponent<RectTransform>().sizeDelta.x * 0.43f;
        hight = posItemContent.GetComponent<RectTransform>().sizeDelta.y * 0.46f;
        hwScale = hight / width;
        rankItems = new List<RankItem>();
        for (int i = 0; i < 3; i++)
        {
            RectTransform go = ResourcesManager.Instance.LoadUIItem("RankItem").GetComponent<RectTransform>();
            go.SetParent(rankItemContent.transform);
            RankItem rankItem = go.GetComponent<RankItem>();
            rankItems.Add(rankItem);
            rankItem.InitNpc(i + 1);
        }
        selfRankItem.InitSelf(CharacterMgr.Instance);


        dinosaurPosItems = new List<DinosaurPosItem>();
        for (int i = 0; i < 8; i++)
        {
            RectTransform go = ResourcesManager.Instance.LoadUIItem("DinosaurPosItem").GetComponent<RectTransform>();
            go.SetParent(posItemContent.transform);
            dinosaurPosItems.Add(go.GetComponent<DinosaurPosItem>());
        }


        nameItems = new List<DinosaurNameItem>();

        for (int i = 0; i < 8; i++)
        {
            RectTransform go = ResourcesManager.Instance.LoadUIItem("DinosaurNameItem").GetComponent<RectTransform>();
            go.SetParent(nameItmeContent.transform);
            go.localPosition = Vector3.zero;
            DinosaurNameItem dinosaurItem = go.GetComponent<DinosaurNameItem>();
            nameItems.Add(dinosaurItem);
        }


        itemItems = new List<ItemItem>();
        for (int i = 0; i < 5; i++)
        {
            RectTransform go = ResourcesManager.Instance.LoadUIItem("ItemItem").GetComponent<RectTransform>();
            go.SetParent(ItemContent.transform);
            go.localPosition = Vector3.zero;
            // Cells start 320 apart at x = 0, 320, 640, 960 and 1280; FixedUpdate keeps that
            // spacing when it recycles a cell.
            go.localPosition = new Vector3(go.localPosition.x + (i * 320), go.localPosition.y, go.localPosition.z);
            ItemItem itemItem = go.GetComponent<ItemItem>();
            itemItem.Init(i); //初始试图
            itemItems.Add(itemItem);
        }


        RectTransform propPosRect = ResourcesManager.Instance.LoadUIItem("PropPosItem").GetComponent<RectTransform>();
        propPosRect.SetParent(propItemContent.transform);
        propPosItem = propPosRect.GetComponent<PropPosItem>();
        propPosItem.gameObject.SetActive(false);
    }



    public GameObject moreGameA;
    public void MoreGameAOnClick()
    {
        PlatformSetting.Instance.OPPOMoreGame();
    }

    public void PlayTimeChange(float playTime)
    {
         // Seconds left, floored; the tips fire when 29 and 59 s remain. The event arrives every
         // frame, so a tip already showing starts no more tweens.
         int time = Mathf.FloorToInt(GameMgr.Instance.maxGamePlayTime - playTime);
        switch (time)
        {
            case 29:
                if (tips[1].activeSelf) break;
                tips[1].SetActive(true);
                // From() slides the tip in from x = -2000 to its placed position in 0.6 s. The
                // second tween waits 3 s, slides it back out, then hides it and restores its start
                // position.
                tips[1].transform.DOLocalMoveX(-2000, 0.6f).From();
                tips[1].transform.DOLocalMoveX(-2000, 0.6f).SetDelay(3).OnComplete(() =>
               {
                   tips[1].SetActive(false);
                   tips[1].transform.localPosition = new Vector3(-12, 516, 0);
               });
                break;
            case 59:
                if (tips[2].activeSelf) break;
                tips[2].SetActive(true);
                tips[2].transform.DOLocalMoveX(-2000, 0.6f).From();
                tips[2].transform.DOLocalMoveX(-2000, 0.6f).SetDelay(3).OnComplete(() =>
               {
                   tips[2].SetActive(false);
                   tips[2].transform.localPosition = new Vector3(-12, 516, 0);
               });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Activates only imgTimes[timeCount] and pops it to 1.5× in 0.1 s, then back to 1× in 0.3 s;
    /// an index outside the list hides every image.
    /// </summary>
    public void ShowTip(int timeCount)
    {
        for (int i = 0; i < imgTimes.Count; i++)
        {
            if (i == timeCount)
            {
                imgTimes[i].SetActive(true);
                Sequence seq1 = DOTween.Sequence();
                seq1.Append(imgTimes[i].transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.1f));
                seq1.Append(imgTimes[i].transform.DOScale(Vector3.one, 0.3f));

            }
            else
            {
                imgTimes[i].SetActive(false);
            }

        }


    }

    /// <summary>
    /// Besides showing the top bar, RefreshProp starts a strip roll here if the player already
    /// holds a prop, and the IsFirstDamaged preference is cleared for the new match.
    /// </summary>
    public override void Show()
    {
        base.Show();

        UIMgr.ShowPanel(PanelType.TopInfoPanel);
        doubleScoreGo.SetActive(false);
        RefreshProp();
        PlayerPrefs.DeleteKey("IsFirstDamaged");
    }

    public void DoubleScoreClick()
    {
        if (GameMgr.Instance.isAdActiveDoubleCoin)
        {
            return;
        }
        // This line is reached only while the flag is false, so it hides the button before double
        // score starts.
        doubleScoreGo.SetActive(GameMgr.Instance.isAdActiveDoubleCoin);
        GameMgr.Instance.StartDoubleScore();
        TopInfoPanel.Instance.DoubleScoreScaleEffect(doubleScoreGo.transform.position);
        TipsTool.Instance.ShowTip(LanguageData.Instance.GetText("GameUIShowAd"));
    }


    /// <summary>
    /// Works only while playing and after StartGameHandle. It sorts by ScoreCount in descending
    /// order, then refreshes the ranks, markers, labels and prop marker.
    /// </summary>
    void LateUpdate()
    {
        if (GameMgr.Instance.gameState != GameState.Playing || dinosaurs == null) return;
        dinosaurs.Sort((a, b) => b.ScoreCount.CompareTo(a.ScoreCount));
        curUpRankTime += Time.deltaTime;
        UpdateUI();
        for (int i = 0; i < dinosaurs.Count; i++)
        {
            UpdateName(dinosaurs, i);
        }
        UpdatePropItem();
    }

    /// <summary>
    /// Moves every strip cell left at rollSpeed units per second. A cell past x = -300 goes to the
    /// end of the list, 320 to the right of the previous last cell, so the five cells loop
    /// endlessly.
    /// </summary>
    void FixedUpdate()
    {

        if (!isRoll)
        {
            return;
        }


        curRollTime += Time.fixedDeltaTime;

        for (int i = 0; i < itemItems.Count; i++)
        {
            itemItems[i].transform.localPosition -= (itemItems[i].transform.right * Time.fixedDeltaTime * rollSpeed);
            itemItems[i].UpdateIcon();
            if (itemItems[i].transform.localPosition.x <= -300)
            {
                ItemItem temp = itemItems[i];
                itemItems.Remove(itemItems[i]);
                itemItems.Add(temp);
                temp.transform.localPosition = new Vector3(itemItems[itemItems.Count - 2].transform.localPosition.x + 320, 0, 0);
            }

            // Once 0.9 s have passed, the cell showing the player's current prop type is snapped
            // to 0 when it comes within 40 of the centre, and the roll ends.
            if (curRollTime >= 0.9f && itemItems[i].propType == characterMgr.dinosaurProp.curPropType && Mathf.Abs(itemItems[i].transform.localPosition.x) < 40)
            {
                itemItems[i].transform.localPosition = Vector3.zero;
                this.curRollTime = 0;
                isRoll = false;
                itemItems[i].DoneRoll();
                StopRollItem();
            }
            // Speed drops by 3.5 per cell each step, so by 17.5 per fixed step with five cells.
            // From 2200 it reaches the 630 floor after about 90 steps, which is about 1.8 s at a
            // 0.02 s step.
            if (rollSpeed > 630)
            {
                rollSpeed -= 3.5f;
            }
        }
    }




    #region 更新UI相关函数
    void UpdateUI()
    {
        for (int i = 0; i < dinosaurs.Count; i++)
        {
            UpdateRank(dinosaurs, i);
            UpdatePosItem(dinosaurs, i);
        }

    }

    /// <summary>
    /// Labels only NPCs within 50 world units of the player. Labels are indexed by rank, so label i
    /// follows whichever dinosaur is at rank i+1.
    /// </summary>
    public void UpdateName(List<DinosaurControllerBase> ps, int i)
    {
        if (!ps[i].isNpc)
        {
            nameItems[i].gameObject.SetActive(false);
            return;
        }
        Vector3 tempDir = ps[i].transform.position - CharacterMgr.Instance.transform.position;
        nameItems[i].gameObject.SetActive(true);
        if (tempDir.magnitude > 50)
        {
            nameItems[i].gameObject.SetActive(false);
            return;
        }
        nameItems[i].Refresh(ps[i], i + 1);
        Vector3 pos = ps[i].transform.position;
        // The world position goes to screen space through the main camera, then back into the UI
        // camera's world space, raised 215 units above the dinosaur.
        Vector3 imagePos = Camera.main.WorldToScreenPoint(pos);
        imagePos = new Vector3(imagePos.x, imagePos.y, 0);
        Vector3 screenPos = UIMgr.uiCarmera.ScreenToWorldPoint(imagePos);
        screenPos = new Vector3(screenPos.x, screenPos.y + 215, 0);

        // A lerp factor of 10·deltaTime eases the label toward its target instead of snapping it
        // there.
        Vector3 newPos = Vector3.Lerp(nameItems[i].transform.position, screenPos, 10 * Time.deltaTime);
        nameItems[i].transform.position = new Vector3(newPos.x, newPos.y, 100);
    }



    /// <summary>
    /// Rows 1–3 show the top three. The entry with ctlId 0 updates the player's own row with its
    /// rank, wherever it places.
    /// </summary>
    private void UpdateRank(List<DinosaurControllerBase> ps, int i)
    {
        if (i < 3)
        {
            rankItems[i].Refresh(ps[i], i + 1);
        }
        if (ps[i].infoData.ctlId == 0)
        {
            selfRankItem.Refresh(CharacterMgr.Instance, i + 1);

        }
    }

    /// <summary>
    /// Markers are hidden within 30 world units, which covers any entry at the player's own
    /// position. Otherwise the horizontal offset (world x and z) becomes the marker's UI x and y
    /// direction.
    /// </summary>
    private void UpdatePosItem(List<DinosaurControllerBase> ps, int i)
    {
        Vector3 tempDir = ps[i].transform.position - CharacterMgr.Instance.transform.position;

        dinosaurPosItems[i].gameObject.SetActive(true);
        if (tempDir.magnitude < 30)
        {
            dinosaurPosItems[i].gameObject.SetActive(false);
            return;
        }

        Vector3 newDir = Vector3.zero;
        newDir.x = tempDir.x;
        newDir.y = tempDir.z;
        dinosaurPosItems[i].SetData(ps[i], i + 1, newDir, ps[i].infoData.colorId, tempDir.magnitude);
        dinosaurPosItems[i].transform.localPosition = CalculateItemPos(newDir);
    }

    /// <summary>
    /// Scales a direction until it touches the edge of the ±width × ±hight box. With width 430 and
    /// hight 230, dir (10, 2) gives |10·0.535| &gt; 2, so scale is 43 and the result is (430, 86).
    /// A zero direction parks the marker at x = 2000, outside the area.
    /// </summary>
    private Vector3 CalculateItemPos(Vector3 dir)
    {
        if (dir == Vector3.zero)
        {
            return new Vector3(2000, 0, 0);
        }
        Vector3 newDir = dir;
        float scale = 1;
        if (Mathf.Abs(newDir.x * hwScale) > Mathf.Abs(newDir.y))
        {
            scale = width / newDir.x;
        }
        else
        {
            scale = hight / newDir.y;
        }
        // Using Abs keeps the sign of dir, so negative directions land on the opposite edge; the
        // clamps catch any overshoot on the other axis.
        Vector3 pos1 = newDir * Mathf.Abs(scale);
        pos1.x = Mathf.Clamp(pos1.x, -width, width);
        pos1.y = Mathf.Clamp(pos1.y, -hight, hight);
        return pos1;
    }

    /// <summary>
    /// Picks the nearest active prop box, starting from props[0] whatever its state. The marker is
    /// hidden when that box is within 25 units, is inactive, or the player already holds a prop.
    /// </summary>
    private void UpdatePropItem()
    {

        List<PropItemBox> props = PlanetObjMgr.Instance.propItemList;
        if (props == null || props.Count < 1) return;
        PropItemBox startProp = props[0];
        for (int i = 1; i < props.Count; i++)
        {
            if (props[i].boxGo.gameObject.activeInHierarchy && Vector3.Distance(characterMgr.transform.position, startProp.boxGo.transform.position) > Vector3.Distance(characterMgr.transform.position, props[i].boxGo.transform.position))
            {
                startProp = props[i];
            }
        }
        Vector3 tempDir = startProp.boxGo.transform.position - characterMgr.transform.position;

        if (tempDir.magnitude < 25 || !startProp.boxGo.activeInHierarchy || characterMgr.dinosaurProp.curPropType != PropType.None)
        {
            propPosItem.gameObject.SetActive(false);
            return;
        }

        propPosItem.gameObject.SetActive(true);

        Vector3 newDir = Vector3.zero;
        newDir.x = tempDir.x;
        newDir.y = tempDir.z;
        propPosItem.SetData(newDir);
        propPosItem.transform.localPosition = CalculateItemPos(newDir);
    }


    #endregion


    #region 道具相关
    /// <summary>
    /// With no prop, hides the use button and strip background. Otherwise it swaps types so the
    /// held prop's cell sits at index 2 of the five, then starts a roll that FixedUpdate stops on
    /// that type.
    /// </summary>
    public void RefreshProp()
    {
        PropType type = CharacterMgr.Instance.dinosaurProp.curPropType;
        if (type == PropType.None)
        {
            usePropGO.SetActive(false);
            bg2.gameObject.SetActive(false);
            return;
        }
        for (int i = 0; i < itemItems.Count; i++)
        {
            if (itemItems[i].propType == type)
            {
                itemItems[i].Init((int)itemItems[2].propType);
                itemItems[2].Init((int)type);
            }
        }

        StartRollItem();
    }

    /// <summary>
    /// Resets the timer, hides the use button and restarts the strip at full speed; StopRollItem
    /// brings the use button back when FixedUpdate ends the roll.
    /// </summary>
    private void StartRollItem()
    {
        itemEffPre.gameObject.SetActive(true);
        curRollTime = 0;
        usePropGO.SetActive(false);
        bg2.gameObject.SetActive(true);
        rollSpeed = maxRollSpeed;
        isRoll = true;
    }

    void StopRollItem()
    {
        usePropGO.SetActive(true);
        itemEffPre.gameObject.SetActive(false);
    }

    /// <summary>
    /// The prop is used at once. After 0.35 s RefreshProp reads the new type and hides or re-rolls
    /// the strip, and the click effect clears at 0.7 s.
    /// </summary>
    public void UsePropClick()
    {
        itemBtnClickPre.gameObject.SetActive(true);
        TimerMgr.StartSimpletTimer(0.7f, () =>
        {
            itemBtnClickPre.gameObject.SetActive(false);
        });
        TimerMgr.StartSimpletTimer(0.35f, () =>
       {
           RefreshProp();
       });

        CharacterMgr.Instance.dinosaurProp.UseProp();

    }
    #endregion




}
