using System;
using System.Collections.Generic;
using UnityEngine;

public static class Util
{
    /// <summary>
    /// Runs action on every child at every depth, parents before their children.
    /// </summary>
    public static void DoForAllChild(Transform parent, Action<Transform> action)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            action(child);
            DoForAllChild(child, action);
        }
    }

    /// <summary>
    /// Refills list with the T of each direct child, in child order; children without one are
    /// skipped.
    /// </summary>
    public static void GetItemList<T>(Transform parent, ref List<T> list) where T : Component
    {
        list = new List<T>();
        for (int i = 0; i < parent.childCount; i++)
        {
            T item = parent.GetChild(i).GetComponent<T>();
            if (item != null)
            {
                list.Add(item);
            }
        }
    }

    /// <summary>
    /// Unix seconds of a local time.
    /// </summary>
    public static int DateTime2TimeStamp(DateTime time)
    {
        return (int)new DateTimeOffset(time).ToUnixTimeSeconds();
    }

    public static DateTime TimeStamp2DateTime(int timeStamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timeStamp).LocalDateTime;
    }

    public static bool IsSameDay(DateTime a, DateTime b)
    {
        return a.Date == b.Date;
    }
}
