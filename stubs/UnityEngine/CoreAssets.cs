// Stand-in for the Unity engine (UnityEngine, UnityEngine.U2D): asset types; blank placeholders (no art, sound or fonts here).
namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Font : Object { }
    public class Texture : Object { }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Sprite> sprites = new System.Collections.Generic.Dictionary<string, Sprite>();
        public Sprite GetSprite(string name)
        {
            // Any name yields a cached blank sprite, unlike Unity, which returns null for unknown
            // names.
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}
