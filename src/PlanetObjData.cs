/*
 * Reads per-object values by row id from the PlanetObjData table: coin and score rewards, hit
 * points, reborn time, effect and sound names, and a smoke flag. The typed getters parse cell text
 * through the base class helpers.
 */
using UnityEngine;

public class PlanetObjData : ICSVData<PlanetObjData> {
    public PlanetObjData() {
        InitData("PlanetObjData");
    }
    public string GetName(int id) {
        return GetProperty("Name", id);
    }
    public int GetCoinCount(int id) {
        return GetPropertyToInt("CoinCount",id);
    }
    public int GetScoreCount(int id) {
        return GetPropertyToInt("ScoreCount", id);
    }
    public int GetMaxHp(int id) {
        return GetPropertyToInt("MaxHp", id);
    }
    public float GetRebornTime(int id) {
        return GetPropertyToFloat("RebornTime", id);
    }
    public string GetDestoryEffectName(int id) {
        return GetProperty("DestoryEffectName", id);
    }
    public string GetSoundName(int id) {
        return GetProperty("SoundName", id);
    }
    public bool GetSmoke(int id) {
        return GetPropertyToBool("Smoke", id);
    }
}
