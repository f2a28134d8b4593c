/*
 * Reads animation event rows from the AnimatorEventData table: the model, clip, function to call,
 * fire time, and one float, int and string argument. The numeric getters use float.Parse and
 * int.Parse, which throw on empty or non-numeric cells.
 */
using UnityEngine;

public class AnimatorEventData : ICSVData<AnimatorEventData> {

    public AnimatorEventData()
    {
        InitData("AnimatorEventData");
    }

    public void RefreshData()
    {
        InitData("AnimatorEventData");
    }

    public string GetModelName(int Id)
    {
        return GetProperty("ModelName", Id);
    }

    public string GetAnimationName(int Id)
    {
        return GetProperty("AnimationName", Id);
    }

    public string GetFunctionName(int Id)
    {
        return GetProperty("FunctionName", Id);
    }

    public float GetTime(int Id)
    {
        return float.Parse(GetProperty("Time", Id));
    }

    public float GetFloatParameter(int Id)
    {
        return float.Parse(GetProperty("FloatParameter", Id));
    }

    public int GetIntParameter(int Id)
    {
        return int.Parse(GetProperty("IntParameter", Id));
    }

    public string GetStringParameter(int Id)
    {
        return GetProperty("StringParameter", Id);
    }
}
