/*
 * Hands out sprites by atlas and name. Each atlas is loaded from Resources on its first request
 * and kept in atlasDict for later calls, and the singleton survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Sprites by atlas and name; each atlas is loaded once from Resources/Atlas/&lt;AtlasType&gt;.
/// </summary>
public class AtlasManager : MonoSingletonBase<AtlasManager>
{
    private Dictionary<AtlasType, SpriteAtlas> atlasDict = new Dictionary<AtlasType, SpriteAtlas>();

    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
        gameObject.name = "AtlasManager";
    }

    public Sprite GetSprite(AtlasType atlasType, string spriteName)
    {
        SpriteAtlas atlas;
        if (!atlasDict.TryGetValue(atlasType, out atlas))
        {
            atlas = Resources.Load<SpriteAtlas>("Atlas/" + atlasType);
            // A missing atlas is stored as null too, so later calls skip loading and log the error
            // again.
            atlasDict.Add(atlasType, atlas);
        }
        if (atlas == null)
        {
            Debug.LogError("Atlas not found: " + atlasType);
            return null;
        }
        return atlas.GetSprite(spriteName);
    }
}
