/*
 * Registry that builds the red-dot tree from TrackPointType values and looks nodes up by type. A
 * node whose type equals its parent type becomes a root, and any other node is attached under the
 * registered parent. Only the first node of each type is stored in the dictionary, so
 * SetTrackPoint and ClearAllTrackPoint act on that first node.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackPointMgr : SingletonMonoBehaviour<TrackPointMgr>
{
    public Dictionary<TrackPointType, TrackPoint> trackPointDic = new Dictionary<TrackPointType, TrackPoint>();


    /// <summary>
    /// 该方法执行一次
    /// 注册小红点的结点信息 添加小红点的gameObject-->TrackPoint, 添加TrackPoint到tree结构中
    /// 后续使用该TrackPoint来控制小红点的显示关闭
    /// </summary>
    public TrackPoint RegistTrackPoint(GameObject trackPoint, TrackPointType trackPointTyp, TrackPointType parenttrackPointType)
    {
        TrackPoint newTrackPoint = new TrackPoint();
        newTrackPoint.redDot = trackPoint;
        newTrackPoint.trackPointType = trackPointTyp;

        AddTrackPoint(newTrackPoint, parenttrackPointType);

        return newTrackPoint;
    }


    /// <summary>
    /// A type that was never registered is ignored silently.
    /// </summary>
    public void SetTrackPoint(TrackPointType trackPointType, bool isShow)
    {
        TrackPoint tc = null;
        if(trackPointDic.TryGetValue(trackPointType, out tc))
        {
            tc.Show(isShow);
        }
    }

    /// <summary>
    /// Clears the found node and its whole subtree.
    /// </summary>
    public void ClearAllTrackPoint(TrackPointType trackPointType)
    {
        TrackPoint tc = null;
        if(!trackPointDic.TryGetValue(trackPointType, out tc))
        {
            Debug.LogWarning("找不到结点 类型：" + trackPointType);
            return;
        }

        tc.Clear();
    }

    /// <summary>
    /// 添加结点
    /// </summary>
    public void AddTrackPoint(TrackPoint newTrackPoint, TrackPointType parentTrckPointType = TrackPointType.None)
    {
        // A node given no parent type is not attached anywhere.
        if(parentTrckPointType == TrackPointType.None)
        {
            Debug.LogWarning("请指定 TrackPointType , 若作为根结点则指定和 newTrackPoint 一样的 TrackPointType");
            return;
        }

        if(newTrackPoint.trackPointType == parentTrckPointType) 
        {
            if(!trackPointDic.ContainsKey(parentTrckPointType))
            {
                trackPointDic.Add(newTrackPoint.trackPointType, newTrackPoint);
            }
            else
            {
                Debug.LogError("结点已存在 创建失败 结点类型：" + parentTrckPointType);
            }

            return;
        }

        TrackPoint tc;
        // The parent type must already be registered, so roots have to be added before their
        // children.
        if (!trackPointDic.TryGetValue(parentTrckPointType, out tc))
        {
            Debug.LogError("找不到父结点 类型：" + parentTrckPointType);
            return;
        }

        // Later nodes of an existing type, such as each list entry's DinosaurItem, still join the
        // parent's children but cannot be found by type.
        if(!trackPointDic.ContainsKey(newTrackPoint.trackPointType))
        {
            trackPointDic.Add (newTrackPoint.trackPointType, newTrackPoint);
        }

        newTrackPoint.parent = tc;
        tc.child.Add(newTrackPoint);
    }


}
