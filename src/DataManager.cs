/*
 * Singleton MonoBehaviour with an empty Init and no other members.
 */
using UnityEngine;

public class DataManager : MonoSingletonBase<DataManager>
{
    public override void Init()
    {
       
    }
}
