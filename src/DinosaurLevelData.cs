/*
 * Holds per-level dinosaur stats, one DinosaurLevelData row per level from id 1: score threshold,
 * attack, speed, scale, curve and camera values. GetLevelByScore turns a score into a level using
 * thresholds cached on its first call, and it shares the cached level count with GetMaxLevel.
 */
using UnityEngine;

public class DinosaurLevelData : ICSVData<DinosaurLevelData> {

    /// <summary>
    /// Score threshold per level, indexed by level id so index 0 stays unused.
    /// </summary>
    private int[] scoreArr;
    private int maxLevel = -1;

    public DinosaurLevelData()
    {
        InitData("DinosaurLevelData");
    }

    public int GetScore(int id)
    {
        return GetPropertyToInt("Score", id);
    }

    public int GetAttack(int id)
    {
        return GetPropertyToInt("Attack", id);
    }

    public float GetSpeed(int id)
    {
        return GetPropertyToFloat("Speed", id);
    }

    public float GetBodyScale(int id)
    {
        return GetPropertyToFloat("BodyScale", id);
    }
    public float GetAnimatorSpeed(int id)
    {
        return GetPropertyToFloat("AnimatorSpeed", id);
    }

    public float GetCurvedX(int id)
    {
        return GetPropertyToFloat("CurvedX", id);
    }

    public float GetCurvedZ(int id)
    {
        return GetPropertyToFloat("CurvedZ", id);
    }

    public float GetCurvedBiasX(int id)
    {
        return GetPropertyToFloat("CurvedBiasX", id);
    }

    public float GetCurvedBiasZ(int id)
    {
        return GetPropertyToFloat("CurvedBiasZ", id);
    }

    public Vector3 GetCameraDistance(int id)
    {
        float x, y, z;
        x = GetPropertyToFloat("CameraDisX", id);
        y = GetPropertyToFloat("CameraDisY", id);
        z = GetPropertyToFloat("CameraDisZ", id);
        return new Vector3(x, y, z);
    }
    public Vector3 GetCameraAngle(int id)
    {
        float x, y, z;
        x = GetPropertyToFloat("CameraAngleX", id);
        y = GetPropertyToFloat("CameraAngleY", id);
        z = GetPropertyToFloat("CameraAngleZ", id);
        return new Vector3(x, y, z);
    }

    public float GetBodyRotateSpeed(int id)
    {
        return GetPropertyToFloat("BodyRotateSpeed", id);
    }

    /// <summary>
    /// Walks down from the top level and returns the first level whose threshold the score reaches.
    /// Example with thresholds 0, 100 and 300: a score of 150 fails at level 3 and passes at level
    /// 2, so it returns 2. A score below the level 1 threshold returns 0.
    /// </summary>
    public int GetLevelByScore(int score)
    {
        if (scoreArr == null)
        {
            maxLevel = GetDataRow();
            scoreArr = new int[maxLevel + 1];
            for (int level = 1; level <= maxLevel; level++)
            {
                scoreArr[level] = GetScore(level);
            }
        }

        int curlevel = maxLevel;
        for (int level = curlevel; level >= 1; level--)
        {
            if (score >= scoreArr[level])
            {
                break;
            }

            curlevel--;
        }

        return curlevel;
    }
    /// <summary>
    /// Reads the row count only while maxLevel is unset, and otherwise reuses the count that
    /// GetLevelByScore may already have stored.
    /// </summary>
    public int GetMaxLevel()
    {
        if (maxLevel <= 0)
        {
            maxLevel = GetDataRow();
        }
        return maxLevel;
    }
}
