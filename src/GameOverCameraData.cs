/*
 * Reads camera placements from the GameOverCameraData table. Each row combines PosX/Y/Z into a
 * position vector and AngleX/Y/Z into an angle vector, both returned as Vector3.
 */
using UnityEngine;

public class GameOverCameraData : ICSVData<GameOverCameraData> {

    public GameOverCameraData()
    {
        InitData("GameOverCameraData");
    }

    public string GetName(int id)
    {
        return GetProperty("Name", id);
    }
    public Vector3 GetCameraDistance(int id)
    {
        float x, y, z;
        x = GetPropertyToFloat("PosX", id);
        y = GetPropertyToFloat("PosY", id);
        z = GetPropertyToFloat("PosZ", id);
        return new Vector3(x, y, z);
    }
    public Vector3 GetCameraAngle(int id)
    {
        float x, y, z;
        x = GetPropertyToFloat("AngleX", id);
        y = GetPropertyToFloat("AngleY", id);
        z = GetPropertyToFloat("AngleZ", id);
        return new Vector3(x, y, z);
    }
}
