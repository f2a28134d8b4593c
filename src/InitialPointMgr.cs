using UnityEngine;

/// <summary>
/// Spawn points of the arena: the children of this object, in hierarchy order.
/// </summary>
public class InitialPointMgr : MonoSingletonBase<InitialPointMgr>
{
    private Transform[] points;

    public override void Init()
    {
        points = new Transform[transform.childCount];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = transform.GetChild(i);
        }
    }

    public Vector3 GetInitialPos(int index)
    {
        if (points == null)
        {
            Init();
        }
        return points[index].position;
    }
}
