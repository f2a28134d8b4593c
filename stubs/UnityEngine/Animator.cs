// Stand-in for the Unity engine (UnityEngine): Animator keeping its parameters and playing its listed clips,
// whose animation events reach the object's scripts by SendMessage, as imported clips' events do.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [System.Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class Animator : Behaviour
    {
        /// <summary>A clip from the model: it loops while its bool parameter is true (always when none is named).</summary>
        [System.Serializable]
        public class Clip
        {
            public string name, whileBool;
            public float length;
            public List<AnimationEvent> events = new List<AnimationEvent>();
            internal float time = -1f; // -1: not running
        }

        public List<Clip> clips = new List<Clip>();
        public float speed = 1f;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public Animator() => Registry<Animator>.Add(this);

        [ModuleInitializer]
        internal static void Register() => UnityStandIn.Host.AnimationStep += dt =>
        {
            foreach (Animator a in Registry<Animator>.Active()) if (a.enabled) a.Advance(dt);
        };

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        // As in Unity, a trigger reads as a true bool until it is taken.
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) ? v : triggers.Contains(name);
        public void SetFloat(string name, float value) => floats[name] = value;

        void Advance(float dt)
        {
            foreach (Clip c in clips.ToArray())
            {
                if (!string.IsNullOrEmpty(c.whileBool) && !GetBool(c.whileBool)) { c.time = -1f; continue; }
                if (c.length <= 0f) continue;
                float from = Mathf.Max(c.time, 0f), to = from + dt * speed;
                // Events in [from, to) of each loop the step covers.
                for (float start = 0f; start < to; start += c.length)
                    foreach (AnimationEvent e in c.events)
                        if (start + e.time >= from && start + e.time < to && this != null && gameObject.activeInHierarchy)
                            gameObject.SendMessage(e.functionName, null);
                c.time = to % c.length;
            }
            // With no state machine here, a set trigger is taken by the next step.
            triggers.Clear();
        }
    }
}
