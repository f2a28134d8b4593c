/*
 * Reads per-clip animation settings by row id from the AnimatorData table. The frame and loop
 * getters parse the cell text and throw when it isn't a valid integer or boolean.
 */
using UnityEngine;

public class AnimatorData : ICSVData<AnimatorData> { 

    public AnimatorData()
    {
        InitData("AnimatorData");
    }

    public void RefreshData()
    {
        InitData("AnimatorData");
    }

    public string GetModelName(int Id)
    {
        return GetProperty("ModelName", Id);
    }

    public string GetAnimationName(int Id)
    {
        return GetProperty("AnimationName", Id);
    }

    public int GetFirstFrame(int Id)
    {
        return int.Parse(GetProperty("FirstFrame", Id));
    }

    public int GetLastFrame(int Id)
    {
        return int.Parse(GetProperty("LastFrame", Id));
    }

    public bool GetLoop(int Id)
    {
        return bool.Parse(GetProperty("Loop", Id));
    }
}
