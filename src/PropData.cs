/*
 * Picks a random prop type. GetEligiblePropIdList filters the PropData rows by rank and score
 * scale, and GetPropByWeight draws one of those ids with odds in proportion to its Weight and
 * parses its PropType by enum name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropData : ICSVData<PropData> {
    public PropData() {
        InitData("PropData");
    }
    public PropType GetPropType(int id) {
        string type = GetProperty("PropType", id);
        return (PropType)Enum.Parse(typeof(PropType), type);
    }
    public string GetName(int id) {
        return GetProperty("Name", id);
    }
    public string GetPrefabName(int id) {
        return GetProperty("PrefabName", id);
    }
    public string GetIconName(int id) {
        return GetProperty("IconName", id);
    }
    public int GetWeight(int id) {
        return GetPropertyToInt("Weight", id);
    }
    public int GetMinRank(int id) {
        return GetPropertyToInt("MinRank", id);
    }
    public int GetMaxRank(int id) {
        return GetPropertyToInt("MaxRank", id);
    }
    public int GetMinScoleScale(int id) {
        return GetPropertyToInt("MinScoleScale", id);
    }

    /// <summary>
    /// Keeps the rows from 1 to the row count whose MinRank to MaxRank range includes rank, with
    /// both ends inclusive, and whose MinScoleScale is at most scoreScle.
    /// </summary>
    public List<int> GetEligiblePropIdList(int rank,int scoreScle) {
        List<int> eligibleList = new List<int>();
        int count = GetDataRow();
        for (int i =1; i <= count; i++) {
            int minRank = GetMinRank(i);
            int maxRank = GetMaxRank(i);
            int scaleLimit = GetMinScoleScale(i);
            if (minRank<=rank && rank<= maxRank && scaleLimit<=scoreScle) {
                eligibleList.Add(i);
            }
        }
        return eligibleList;
    }

    /// <summary>
    /// Picks the first id whose cumulative weight share reaches the random value. Example with
    /// weights 1 and 3: the shares are 0.25 and 1.0, so a draw of 0.3 picks the second id. If every
    /// weight is 0, index 0 is kept; an empty list throws.
    /// </summary>
    public PropType GetPropByWeight(List<int> idList) {
        List<int> weightList = new List<int>();
        float allWeight = 0;
        for (int i = 0; i <idList.Count;i++) {
            int id = idList[i];
            int weight = GetWeight(id);
            weightList.Add(weight);
            allWeight += weight;
        }
        float random = UnityEngine.Random.value;
        float weightSum = 0;
        int selectIndex = 0;
        for (int i = 0; i < weightList.Count; i++) {
            weightSum += weightList[i];
            float share = weightSum / allWeight;
            if (random <= share) {
                selectIndex = i;
                break;
            }
        }
        int propId = idList[selectIndex];
        return GetPropType(propId);
    }
}
