/*
 * Checks names against the banned words listed in the Name column of the SensitiveWordData table.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class SensitiveWordData : ICSVData<SensitiveWordData> {
    public SensitiveWordData() {
        InitData("SensitiveWordData");
    }

    /// <summary>
    /// Case-insensitive substring test that skips empty entries. A name is rejected if any word
    /// appears anywhere in it, so "ab" also rejects "xaby".
    /// </summary>
    public bool isVaild(string curName) {
        int dataCount = GetDataRow();
        for (int i = 1; i <= dataCount; i++) {
            curName = curName.ToLower();
            string sensitiveWord = GetProperty("Name", i).ToLower();
            if (string.IsNullOrEmpty(sensitiveWord) == false) {
                int subIndex = curName.IndexOf(sensitiveWord);
                if (subIndex >= 0) {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Logs each entry of at most one character that is an ASCII letter or digit.
    /// </summary>
    public void Check() {
        int dataCount = GetDataRow();
        for (int i = 0; i <= dataCount; i++) {
            string sensitiveWord = GetProperty("Name", i);
            if (sensitiveWord.Length <= 1)
            {
                Match m = Regex.Match(sensitiveWord, @"[0-9A-Za-z]");
                if (m.Success)
                {
                    UnityEngine.Debug.Log(i + " " + sensitiveWord);
                }
            }
        }
    }
}
