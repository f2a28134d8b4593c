using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the scene's patrolling tanks and helicopters and its item boxes (they register in their
/// Start), starts and ends them with the round, and plays smash sounds without stacking them.
/// </summary>
public class PlanetObjMgr : MonoSingletonBase<PlanetObjMgr>
{
    /// <summary>
    /// The same sound is not played again within this many seconds.
    /// </summary>
    private const float SoundInterval = 0.2f;

    public List<MoveObject> moveObjectList = new List<MoveObject>();
    public List<PropItemBox> propItemList = new List<PropItemBox>();
    private Dictionary<SoundName, float> soundTimeDic = new Dictionary<SoundName, float>();

    public override void Init()
    {
        // Forgets when each sound last played.
        soundTimeDic.Clear();
    }

    public void RegisterMoveObject(MoveObject moveObject)
    {
        if (!moveObjectList.Contains(moveObject))
            moveObjectList.Add(moveObject);
    }

    public void RegisterPropItem(PropItemBox propItem)
    {
        if (!propItemList.Contains(propItem))
            propItemList.Add(propItem);
    }

    /// <summary>
    /// Round start: each tank and helicopter checks whether it shows this round, each box rolls.
    /// </summary>
    public void StartGame()
    {
        for (int i = 0; i < moveObjectList.Count; i++)
        {
            moveObjectList[i].ShowCheck();
        }
        for (int i = 0; i < propItemList.Count; i++)
        {
            propItemList[i].Refresh();
        }
    }

    /// <summary>
    /// Round end: all of them hide and their pending timers stop.
    /// </summary>
    public void ResetGame()
    {
        for (int i = 0; i < moveObjectList.Count; i++)
        {
            moveObjectList[i].Reset();
        }
        for (int i = 0; i < propItemList.Count; i++)
        {
            propItemList[i].Reset();
        }
    }

    public void PlayIntervalSound(SoundName soundName)
    {
        float now = Time.timeSinceLevelLoad;
        float lastTime;
        if (soundTimeDic.TryGetValue(soundName, out lastTime) && now - lastTime < SoundInterval)
        {
            return;
        }
        soundTimeDic[soundName] = now;
        AudioManager.Instance.PlaySound(soundName);
    }
}
