/*
 * Binds the music and sound sliders to SettingData and AudioManager, with each slider inverted so
 * that its value is one minus the volume. Slider changes and the step buttons all write the same
 * volume to the data and to the audio manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : BasePanel
{
    public Slider musicSlider;
    public Slider soundSlider;

    /// <summary>
    /// The volume step applied by the four step buttons.
    /// </summary>
    public float btnValueOfSlider = 0.1f;
    public override void Init()
	{
        base.Init();
        var data = SettingData.Instance.settingData;
        // Because the mapping is inverted, a stored volume of 0.8 puts the slider at 0.2.
        musicSlider.value = 1 - data.musicVol;
        soundSlider.value = 1 - data.soundVol;
        AudioManager.Instance.MusicVolume = data.musicVol;
        AudioManager.Instance.SoundVolume = data.soundVol;
    }

	public override void Show()
	{
        base.Show();
        CollectInfoEvent.SendEvent(CollectEventType.Ui_Setting);
    }

	public override void Hide()
	{
        base.Hide();
    }

    public void OnCloseBtnClick()
	{
        Hide();

        AudioManager.Instance.PlaySound(SoundName.Click);
    }

    public void MusicVolChange()
    {
        var data = SettingData.Instance.settingData;
        var value = 1 - musicSlider.value;
        data.musicVol = value;
        AudioManager.Instance.MusicVolume = value;
    }

    public void SoundVolChange()
	{
        var data = SettingData.Instance.settingData;
        var value = 1 - soundSlider.value;
        data.soundVol = value;
        AudioManager.Instance.SoundVolume = value;
    }

    public void OnMusicJian()
    {
        var data = SettingData.Instance.settingData;
        // Steps the volume and clamps it to the 0 to 1 range, so at volume 0.05 a step down gives
        // 0 and leaves the slider at 1.
        var value = Mathf.Clamp01(1 - musicSlider.value - btnValueOfSlider);
        musicSlider.value = 1 - value;
        data.musicVol = value;
        AudioManager.Instance.MusicVolume = value;
    }

    public void OnMusicJia()
    {
        var data = SettingData.Instance.settingData;
        // Stepping up from 0.95 clamps to 1 and sets the slider to 0.
        var value = Mathf.Clamp01(1 - musicSlider.value + btnValueOfSlider);
        musicSlider.value = 1 - value;
        data.musicVol = value;
        AudioManager.Instance.MusicVolume = value;
    }

    public void OnSoundJian()
    {
        var data = SettingData.Instance.settingData;
        var value = Mathf.Clamp01(1 - soundSlider.value - btnValueOfSlider);
        soundSlider.value = 1 - value;
        data.soundVol = value;
        AudioManager.Instance.SoundVolume = value;
    }

    public void OnSoundJia()
    {
        var data = SettingData.Instance.settingData;
        var value = Mathf.Clamp01(1 - soundSlider.value + btnValueOfSlider);
        soundSlider.value = 1 - value;
        data.soundVol = value;
        AudioManager.Instance.SoundVolume = value;
    }
}
