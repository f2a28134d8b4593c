/*
 * Shows a loading bar that starts at 80% and fills to 100% over about one second. It then hides
 * itself, starts the menu music, forces a garbage collection and tells the ad manager it is ready.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : BasePanel
{
    public static LoadingPanel Instance;
    private float curProgress;
    private float targetProgress;
    public TextMeshProUGUI textProgress;
    public Slider slider;

    void Awake()
    {
        Instance = this;
    }

    public override void Init()
    {
        Instance = this;
        base.Init();
        GameMgr.Instance.LoadingProgressUpdateEvent += LoadingProgressUpdateEvent;
    }


    public void LoadingProgressUpdateEvent(float curValue)
    {
        targetProgress = curValue;
    }

    public void SetProgress(float progress)
    {
        textProgress.text = Mathf.FloorToInt(progress * 100) + "%";
        slider.value = progress;
    }

    public override void Show()
    {
        base.Show();
        curProgress = 0.8f;
        textProgress.text = Mathf.FloorToInt(curProgress * 100) + "%";
        slider.value = curProgress;

        // The coroutine runs on CoroutineManager, so its lifetime is tied to that object rather
        // than to this panel.
        MonoSingletonBase<CoroutineManager>.Instance.StartCoroutine(UpdateProgress());
    }

    IEnumerator UpdateProgress()
    {
        while (curProgress < 1)
        {
            yield return 0;
            // Progress grows by 0.2 per second of smoothed frame time, so the remaining 0.2 takes
            // about one second.
            curProgress += 0.2f * Time.smoothDeltaTime;
            textProgress.text = Mathf.FloorToInt(curProgress * 100) + "%";
            slider.value = curProgress;
        }

        LoadFinish();
    }


    void LoadFinish()
    {
        Hide();
        AudioManager.Instance.PlayMusic(MusicName.Music_Menu);
        System.GC.Collect();
        AdManager.Instance.SetReady();
    }
}
