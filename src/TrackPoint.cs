/*
 * Node in a red-dot tree. A node's dot is lit when its own flag is set or any child's showNum is
 * positive. Show pushes the result upward to every ancestor, while Clear resets the node and its
 * subtree downward.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackPoint
{

    public GameObject redDot;
    public TrackPoint parent;
    public TrackPointType trackPointType;
    public List<TrackPoint> child = new List<TrackPoint>();
    public int showNum;
    private bool isSelfShow;

    public int GetShowNum()
    {
        return showNum;
    }

    /// <summary>
    /// showNum is only ever 0 or 1, and the loop stops at the first showing child. For example,
    /// with its own flag false and children at 0 and 1, showNum becomes 1.
    /// </summary>
    public void Show(bool isShow)
    {
        isSelfShow = isShow;
        showNum = isShow ? 1 : 0;
       for(int i = 0; i < child.Count; i++)
        {
            if(showNum > 0)
            {
                break;
            }
            showNum = child[i].GetShowNum();
        }

        redDot.SetActive(showNum>0);
        if(parent != null)
        {
            // Walks upward so each ancestor re-evaluates its own setting against its children.
            parent.Show(parent.isSelfShow);
        }
    }

    /// <summary>
    /// Clear does not notify the parent, so ancestors keep their old showNum until their next Show.
    /// </summary>
    public void Clear()
    {
        isSelfShow = false;
        showNum = 0;
        redDot.SetActive(false);

        for(int i = 0; i < child.Count; i++)
        {
            child[i].Clear();
        }
    }


}
