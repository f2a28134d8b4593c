using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Base of the tables under Resources/Data: comma-separated text, the first row names the columns
/// and the first column holds the row Id. Missing rows or columns read as an empty string.
/// </summary>
public abstract class ICSVData<T> : SingletonBase<T> where T : new()
{
    /// <summary>
    /// Row Ids in file order.
    /// </summary>
    public List<string> idList = new List<string>();
    private Dictionary<string, int> columnDic = new Dictionary<string, int>();
    private Dictionary<string, string[]> rowDic = new Dictionary<string, string[]>();

    protected void InitData(string name)
    {
        idList.Clear();
        columnDic.Clear();
        rowDic.Clear();
        TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
        if (asset == null)
        {
            Debug.LogError("table not found: Data/" + name);
            return;
        }
        string[] lines = asset.text.Split('\n');
        string[] header = lines[0].Trim().Split(',');
        for (int i = 0; i < header.Length; i++)
        {
            columnDic[header[i].Trim()] = i;
        }
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Trim().Split(',');
            string id = cells[0].Trim();
            if (id.Length == 0)
            {
                continue;
            }
            idList.Add(id);
            rowDic[id] = cells;
        }
    }

    public string GetProperty(string column, int id)
    {
        return GetProperty(column, id.ToString());
    }

    public string GetProperty(string column, string id)
    {
        string[] cells;
        int index;
        if (rowDic.TryGetValue(id, out cells) && columnDic.TryGetValue(column, out index) && index < cells.Length)
        {
            return cells[index].Trim();
        }
        return string.Empty;
    }

    /// <summary>
    /// An empty or malformed cell reads as 0.
    /// </summary>
    public int GetPropertyToInt(string column, int id)
    {
        int value;
        int.TryParse(GetProperty(column, id), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public float GetPropertyToFloat(string column, int id)
    {
        float value;
        float.TryParse(GetProperty(column, id), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    /// <summary>
    /// True for "true" in any letter case or "1".
    /// </summary>
    public bool GetPropertyToBool(string column, int id)
    {
        string cell = GetProperty(column, id);
        return cell == "1" || cell.ToLower() == "true";
    }

    public int GetDataRow()
    {
        return idList.Count;
    }

    public List<string> GetIDList()
    {
        return idList;
    }
}
