// Stand-in for the Unity engine (UnityEngine): particle systems, trails, renderers and materials keep their
// state (playing, trail points, colours) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing, paused;
        public bool isPlaying => playing && !paused && gameObject.activeInHierarchy;
        public void Play() { playing = true; paused = false; }
        public void Pause() { if (playing) paused = true; }
        public void Stop() { playing = false; paused = false; }
    }

    public class Renderer : Component
    {
        Material mat;
        // Unity hands each renderer its own material instance on first access.
        public Material material { get => mat ??= new Material(); set => mat = value; }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        readonly List<(Vector3 at, float when)> points = new List<(Vector3, float)>();
        public int positionCount => points.Count;

        // Records where the object has been over the last `time` seconds.
        void LateUpdate()
        {
            points.Add((transform.position, Time.time));
            points.RemoveAll(p => p.when < Time.time - time);
        }

        public void Clear() => points.Clear();
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
    }
}
