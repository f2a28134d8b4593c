/*
 * One entry in a character selection list. Init stores the id and owning panel, loads the icon,
 * registers two red-dot nodes under DinosaurRoot, and then calls Refresh. Refresh reads player
 * data to set the name, a background chosen by character type and the in-use mark. For a locked
 * entry it also shows the unlock requirement and whether the player already meets it. Clicks go
 * back to the panel, and PlayUnLockEffect shows the particle object for 1.2 seconds through
 * TimerMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DinosaurItem : MonoBehaviour
{
    public Text textName;
    public TextMeshProUGUI textPrice;
    public GameObject imgFrame;
    public GameObject imgUse;
    public GameObject imgLock;
    public GameObject imgCanGet;
    public GameObject imgCanGet2;
    public GameObject imgTextPriceBg;
    /// <summary>
    /// These red-dot nodes wrap imgCanGet and imgCanGet2. Refresh calls Show on them, so Init must
    /// run before any Refresh.
    /// </summary>
    private TrackPoint get1;
    private TrackPoint get2;

    public Image icon;

    DinosaurPanel dinosaurPanel;
    public string id;
    public ParticleSystem effUnLock;

    public Image bg;
    /// <summary>
    /// The id must parse as an integer, because int.Parse throws otherwise. Each Init call
    /// registers another pair of nodes as children of DinosaurRoot.
    /// </summary>
    public void Init(string id, DinosaurPanel dinosaurPanel)
    {
        this.dinosaurPanel = dinosaurPanel;
        this.id = id;
        icon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.AotemanAtlas, SingletonBase<SelfAnimalData>.Instance.GetIconName(int.Parse(id)));
        icon.SetNativeSize();
        get1 = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(imgCanGet, TrackPointType.DinosaurItem, TrackPointType.DinosaurRoot);
        get2 = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(imgCanGet2, TrackPointType.DinosaurItem, TrackPointType.DinosaurRoot);

        Refresh();
    }

    public void Refresh()
    {
        int idKey = int.Parse(id);
        var nameKey = SingletonBase<SelfAnimalData>.Instance.GetName(idKey);
        textName.text = SingletonBase<LanguageData>.Instance.GetText(nameKey);
        var charaType = SingletonBase<SelfAnimalData>.Instance.GetCharaType(idKey);

        // Character types other than these two keep whatever background sprite the entry already
        // had.
        switch (charaType)
        {
            case CharaType.Automan:
                bg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "bg-kldi");
                break;
            case CharaType.Monster:
                bg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "bg-kldi2");
                break;
        }
        bg.SetNativeSize();

        // The match is a string comparison against the selected id's ToString, so an id written as
        // "07" does not match a selected id of 7.
        imgUse.SetActive(id == SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString());
        // An unlocked entry hides every lock, price and red-dot element and moves the icon to y =
        // -162.
        if (SingletonBase<PlayerData>.Instance.IsDinosaurUnLock(idKey))
        {
            get1.Show(false);
            get2.Show(false);
            imgCanGet2.SetActive(false);
            imgCanGet.SetActive(false);
            imgLock.SetActive(false);
            textPrice.gameObject.SetActive(false);
            imgTextPriceBg.gameObject.SetActive(false);
            this.icon.transform.localPosition = new Vector3(0, -162, 0);
        }
        else
        {
            // For an unlock type that is not listed below, isCanGet stays false and textPrice
            // keeps its previous text.
            bool isCanGet = false;
            var type = SingletonBase<SelfAnimalData>.Instance.GetUnLockType(int.Parse(id));
            var value = SingletonBase<SelfAnimalData>.Instance.GetUnLockValue(int.Parse(id));

            switch (type)
            {
                case UnLockType.Coin:
                    // For example, with a price of 500 and 650 coins, isCanGet is true, and the
                    // label renders the coin sprite tag followed by "500" at 110% size as
                    // TextMeshPro rich text.
                    isCanGet = SingletonBase<PlayerData>.Instance.playerData.playerInfo.coin >= value;
                    this.textPrice.text = string.Format("<sprite=\"Coin\" index=0><size=110%>{0}", value);
                    break;
                case UnLockType.RoundDestroy:
                    isCanGet = SingletonBase<PlayerData>.Instance.playerData.playerInfo.roundDestroy >= value;
                    // The other cases format a localized template with the required value
                    // substituted for {0}, and compare it against the matching player counter.
                    this.textPrice.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionDestorySingle"), value);
                    break;
                case UnLockType.Play:
                    isCanGet = SingletonBase<PlayerData>.Instance.playerData.playerInfo.play >= value;
                    this.textPrice.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionGame"), value);
                    break;
                case UnLockType.AllDestroy:
                    isCanGet = SingletonBase<PlayerData>.Instance.playerData.playerInfo.allDestroy >= value;
                    this.textPrice.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionDestoryTotal"), value);
                    break;
                case UnLockType.Score:
                    isCanGet = SingletonBase<PlayerData>.Instance.playerData.playerInfo.highScore >= value;
                    this.textPrice.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionScore"), value);
                    break;
                case UnLockType.Day:
                    isCanGet = SingletonBase<PlayerData>.Instance.playerData.playerInfo.enterDays >= value;
                    this.textPrice.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("MissionLogin"), value);
                    break;
            }
            // The currently selected entry does not get the lock icon here even when it is locked.
            if (id != SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString())
            {
                imgLock.SetActive(true);
            }

            // Red dots appear only when the entry is not the selected one and its requirement is
            // met. On bools, & gives the same result as &&, only without short-circuiting.
            imgCanGet.SetActive((id != SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString()) & isCanGet);
            imgCanGet2.SetActive((id != SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString()) & isCanGet);
            // Showing these nodes also re-evaluates their parents up to DinosaurRoot through
            // TrackPoint.Show.
            get1.Show((id != SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString()) & isCanGet);
            get2.Show((id != SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId.ToString()) & isCanGet);
        }


    }

    public void ShowFrame(bool show)
    {
        imgFrame.SetActive(show);
    }

    public void OnItemClick()
    {
        dinosaurPanel.OnDinosaurItemClick(this);
    }


    /// <summary>
    /// The timer id is not kept, so a second call within 1.2 s is still hidden by the first timer
    /// 1.2 s after the first call.
    /// </summary>
    public void PlayUnLockEffect()
    {
        this.effUnLock.gameObject.SetActive(true);
        TimerMgr.StartSimpletTimer(1.2f, () =>
        {
            this.effUnLock.gameObject.SetActive(false);
        });
    }
}
