using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound effects on an "AudioManager" object it creates on first use: one looping music
/// source, and one source per sound so each sound's clip and playing state can be told apart.
/// Clips load once from Resources/Audio/&lt;name&gt;.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    private AudioSource musicSource;
    private Dictionary<SoundName, AudioSource> soundSources = new Dictionary<SoundName, AudioSource>();
    private float soundVolume = 1f;

    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
    }

    /// <summary>
    /// Volume of the playing track and of every later one.
    /// </summary>
    public float MusicVolume
    {
        get { return musicSource.volume; }
        set { musicSource.volume = value; }
    }

    /// <summary>
    /// Volume of every sound, the ones playing now and later ones.
    /// </summary>
    public float SoundVolume
    {
        get { return soundVolume; }
        set
        {
            soundVolume = Mathf.Clamp01(value);
            foreach (var source in soundSources.Values)
            {
                source.volume = soundVolume;
            }
        }
    }

    /// <summary>
    /// Replaces the current track and loops it.
    /// </summary>
    public void PlayMusic(MusicName musicName)
    {
        musicSource.clip = Resources.Load<AudioClip>("Audio/" + musicName);
        musicSource.Play();
    }

    /// <summary>
    /// Plays the sound once; playing it again restarts it.
    /// </summary>
    public void PlaySound(SoundName soundName)
    {
        AudioSource source;
        if (!soundSources.TryGetValue(soundName, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>("Audio/" + soundName);
            source.volume = soundVolume;
            soundSources.Add(soundName, source);
        }
        source.Play();
    }
}
