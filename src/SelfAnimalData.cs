/*
 * Reads dinosaur rows by id from the SelfAnimalData table and builds a pool of NPC ids.
 * RefreshNpcIdList keeps the ids whose body size is no larger than that of the player's current
 * dinosaur, and GetRandomNpcId draws from that pool. RefreshNpcIdList must therefore run first and
 * again after the player's dinosaur changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelfAnimalData : ICSVData<SelfAnimalData> {

    List<int> npcDinosourIdList = new List<int>();
    public SelfAnimalData()
    {
        InitData("SelfAnimalData");
    }

    public string GetName(int id)
    {
        return GetProperty("Name", id);
    }

    public string GetIconName(int id)
    {
        return GetProperty("IconName", id);
    }

    public string GetPrefabName(int id)
    {
        return GetProperty("PrefabName", id);
    }

    public int GetMoveSpeed(int id)
    {
        return GetPropertyToInt("MoveSpeed", id);
    }

    /// <summary>
    /// The cell is parsed as a float and then truncated, so 2.7 gives 2.
    /// </summary>
    public int GetAttack(int id)
    {
        return (int)GetPropertyToFloat("Attack", id);
    }

    public int GetRotateSpeed(int id)
    {
        return GetPropertyToInt("RotateSpeed", id);
    }

    public UnLockType GetUnLockType(int id)
    {
        string type= GetProperty("UnLockType", id);
        return (UnLockType)Enum.Parse(typeof(UnLockType), type);
    }

    public CharaType GetCharaType(int id)
    {
        string type = GetProperty("CharaType", id);
        return (CharaType)Enum.Parse(typeof(CharaType), type);
    }

    public int GetUnLockValue(int id)
    {
        return GetPropertyToInt("UnLockValue", id);
    }

    public float GetBodySize(int id)
    {
        return GetPropertyToFloat("BodySize", id);
    }

    public int GetMaxLevel(int id)
    {
        return GetPropertyToInt("MaxLevel", id);
    }

    public void RefreshNpcIdList()
    {
        npcDinosourIdList.Clear();

        int playerId = SingletonBase<PlayerData>.Instance.playerData.playerInfo.dinasourId;
        float playSize = GetBodySize(playerId);

        // idList holds the table ids as strings. Because the comparison is inclusive, the player's
        // own dinosaur and any of equal size are kept.
        int idNum = idList.Count;
        for (int i = 0; i < idNum; i++)
        {
            int id = int.Parse(idList[i]);
            float compSize = GetBodySize(id);
            if (compSize <= playSize)
            {
                npcDinosourIdList.Add(id);
            }
        }
    }

    /// <summary>
    /// Returns -1 and logs an error while the pool is empty. Otherwise every pooled id has an equal
    /// chance, since integer Range excludes the count.
    /// </summary>
    public int GetRandomNpcId()
    {
        if(npcDinosourIdList.Count < 1)
        {
            UnityEngine.Debug.LogError("no id in list");
            return -1;
        }

        int randomIndex= UnityEngine.Random.Range(0, npcDinosourIdList.Count);
        return npcDinosourIdList[randomIndex];
    }

    public float GetSheildScale(int id)
    {
        return GetPropertyToFloat("SheildScale", id);
    }

}
