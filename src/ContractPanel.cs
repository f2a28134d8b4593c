/*
 * Pauses the game while open and records in PlayerPrefs that it has been shown; after a successful
 * rewarded video it grows the player's character by 0.5 and closes.
 */
using UnityEngine;

public class ContractPanel : BasePanel
{
    public override void Init()
    {
        base.Init();
    }

    public override void Show()
    {
        base.Show();
        PlayerPrefs.SetInt("IsFirstDamaged", 1);
        // A timeScale of 0 freezes scaled-time gameplay until Hide sets it back to 1.
        Time.timeScale = 0;
    }

    public override void Hide()
    {
        base.Hide();
        Time.timeScale = 1;
    }

    public void OnCloseBtnClick()
    {
        Hide();
        AudioManager.Instance.PlaySound(SoundName.Click);
    }

    public void OnWatchVideo()
    {
        MonoSingletonBase<ADInterface>.Instance.SendADVideoEvent(ADType.RewardVideoAD, ADSpot.SignContract, (result) =>
        {
            if (!result)
            {
                // A failed video leaves the panel open and the character unchanged.
                return;
            }

            AddBodyScale();
            Hide();
        });
    }

    private void AddBodyScale()
    {
        var dinosaur = GameObject.FindObjectOfType<DinosaurMove>();
        // When more than one DinosaurMove exists, the first one that also has a CharacterMgr is
        // used; if none has one, the first object found is kept.
        if (GameObject.FindObjectsOfType<DinosaurMove>().Length > 1)
        {
            for (int i = 0; i < GameObject.FindObjectsOfType<DinosaurMove>().Length; i++)
            {
                if (GameObject.FindObjectsOfType<DinosaurMove>()[i].GetComponent<CharacterMgr>())
                {
                    dinosaur = GameObject.FindObjectsOfType<DinosaurMove>()[i];
                    break;
                }
            }
        }
        if (dinosaur == null)
        {
            TipsTool.Instance.ShowTip("体型变大失败");
            return;
        }
        dinosaur.AddBodyScale(0.5f);
        TipsTool.Instance.ShowTip("玩家人物体型已变大");
    }
}
