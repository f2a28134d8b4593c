/*
 * Gives AI players random names from the AINameData table, where each row holds an English ("en")
 * and a Chinese ("cn") name. GetRandomName keeps drawing until it gets a name not already in use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AINameData : ICSVData<AINameData> {

    public AINameData()
    {
        InitData("AINameData");
    }

    public void RefreshData()
    {
        InitData("AINameData");
    }

    public string GetCNName(int Id)
    {
        return GetProperty("cn", Id);
    }


    public string GetENName(int Id)
    {
        return GetProperty("en", Id);
    }

    /// <summary>
    /// Draws again while the name is already in nameList, up to 30 draws in all. After the 30th
    /// draw the last name is returned even if it is taken.
    /// </summary>
    public string GetRandomName(List<string> nameList = null)
    {
        if (nameList == null || nameList.Count < 1)
        {
            return GetRandomNickName();
        }

       
        string name;
        int count = 0;
        do
        {
            name = GetRandomNickName();
            count++;
        }
        while ( nameList.IndexOf(name) >= 0 && count<30);

      
        return name;
    }
    private string GetRandomNickName()
    {
        int max = GetDataRow();
        // Unity's integer Range excludes its upper bound, so only rows 1 to the row count minus 1
        // are drawn.
        int rd = UnityEngine.Random.Range(1, max);

        if (SingletonBase<SettingData>.Instance.Language == LanguageType.English)
        {
            return GetENName(rd);
        }
        else
        {
            if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
            {
                return GetENName(rd);
            }
            else
            {
                return GetCNName(rd);
            }
        }
    }

}
