// Stand-in for the Unity engine (UnityEngine.Playables): a timeline reduced to its signals, each calling a
// method on the director's object by SendMessage when the playing time passes it, and its activation
// clips, each turning on a child of the director's object at its start.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    [System.Serializable]
    public class PlayableAsset
    {
        [System.Serializable]
        public class Signal
        {
            public float time;
            public string method;
        }

        [System.Serializable]
        public class Activation
        {
            public float time;
            public string target;
        }

        public List<Signal> signals = new List<Signal>();
        public List<Activation> activations = new List<Activation>();
    }

    public class PlayableDirector : Behaviour
    {
        float time;
        public PlayableAsset playableAsset { get; set; }
        public PlayState state { get; private set; }

        public PlayableDirector() => Registry<PlayableDirector>.Add(this);

        [ModuleInitializer]
        internal static void Register() => UnityStandIn.Host.AnimationStep += dt =>
        {
            foreach (PlayableDirector d in Registry<PlayableDirector>.Active())
                if (d.enabled && d.state == PlayState.Playing) d.Advance(dt);
        };

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            time = 0f;
            state = PlayState.Playing;
        }

        public void Stop()
        {
            state = PlayState.Paused;
            time = 0f;
        }

        // Turns on the activation targets and sends the signals in [time, time + dt), signals in time
        // order; the director stops after its last signal or activation.
        void Advance(float dt)
        {
            float from = time, to = time + dt, end = 0f;
            time = to;
            foreach (var a in playableAsset?.activations ?? new List<PlayableAsset.Activation>())
            {
                end = Mathf.Max(end, a.time);
                if (a.time >= from && a.time < to) transform.Find(a.target)?.gameObject.SetActive(true);
            }
            var due = new List<PlayableAsset.Signal>();
            foreach (var s in playableAsset?.signals ?? new List<PlayableAsset.Signal>())
            {
                end = Mathf.Max(end, s.time);
                if (s.time >= from && s.time < to) due.Add(s);
            }
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (var s in due)
                if (state == PlayState.Playing && time == to && this != null && gameObject.activeInHierarchy)
                    gameObject.SendMessage(s.method, null);
            if (state == PlayState.Playing && time == to && to > end) state = PlayState.Paused;
        }
    }
}
