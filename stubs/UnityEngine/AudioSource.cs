// Stand-in for the Unity engine (UnityEngine): AudioSource keeps its clip, volume and playing state and
// sounds nothing. Clips here are blank, so a clip that does not loop counts as playing for the frame it starts.
using UnityStandIn;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float vol = 1f;
        bool looping;
        int sounding = -1; // frame a one-frame sound started

        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool isPlaying => isActiveAndEnabled && (looping || sounding == Host.FrameCount);

        public void Play()
        {
            if (clip == null) return;
            looping = loop;
            sounding = Host.FrameCount;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            sounding = Host.FrameCount;
        }

        public void Stop() { looping = false; sounding = -1; }
    }
}
