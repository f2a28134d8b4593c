using System.IO;
using UnityEngine;

/// <summary>
/// Base of the saved JSON data. Subclasses load in Init and write through SaveData.
/// </summary>
public abstract class IJsonData<T> : SingletonBase<T> where T : new()
{
    private string fileName;

    private string GetPath()
    {
        return Path.Combine(Application.persistentDataPath, fileName + ".json");
    }

    /// <summary>
    /// Reads fileName.json under persistentDataPath (or the Resources text asset of that name),
    /// writing an empty file first when it is missing and createIfMissing is set. Gives an empty
    /// string when there is no data.
    /// </summary>
    protected string InitData(string fileName, bool fromPersistentPath, bool createIfMissing)
    {
        this.fileName = fileName;
        if (fromPersistentPath)
        {
            string path = GetPath();
            if (!File.Exists(path) && createIfMissing)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, string.Empty);
            }
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }
        TextAsset asset = Resources.Load<TextAsset>(fileName);
        return asset != null ? asset.text : string.Empty;
    }

    protected void SaveData(string json)
    {
        string path = GetPath();
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json);
    }
}
