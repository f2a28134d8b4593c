/*
 * Classifies integer ids by range checks alone and builds boss ids by appending three zeros to an
 * enemy id; the ranges overlap, so one id can pass several checks.
 */
using UnityEngine;

public class IdTool
{
    /// <summary>
    /// 是否是动物id
    /// </summary>
    public static bool IsAnimalId(int id)
    {
        // Negative ids and 0–99 count as animals, so ids up to 45 are also items.
        if (id < 100)
        {
            return true;
        }
        return false;
    }

    public static bool IsBossAnimalId(int id)
    {
        if (id >= 1000)
        {
            return true;
        }
        return false;
    }

    public static string EnemyIdToBossId(int enemyId)
    {
        // For a non-negative id this equals enemyId times 1000, e.g. 7 becomes "7000", which
        // IsBossAnimalId accepts once parsed.
        return enemyId + "000";
    }

    public static string EnemyIdToBossId(string enemyId)
    {
        return enemyId + "000";
    }

    public static bool IsPlantId(int id)
    {
        // Both bounds are exclusive, so 100 and 200 are neither plants nor chests.
        if (id < 200 && id > 100)
        {
            return true;
        }
        return false;
    }

    public static bool IsChestId(int id)
    {
        // Ids of 1000 and above, bosses included, also pass here.
        if (id > 200)
        {
            return true;
        }
        return false;
    }

    public static bool IsItemId(int id)
    {
        if (id <= 45)
        {
            return true;
        }
        return false;
    }

    public static bool IsItemId(string id)
    {
        // int.Parse throws on text that is not a valid integer.
        return IsItemId(int.Parse(id));
    }
}
