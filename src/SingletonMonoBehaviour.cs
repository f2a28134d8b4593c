using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the scene's T, or a new "(Singleton)"-named object carrying one,
/// found the same way as MonoSingletonBase's.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour, ISingletonMonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get { return MonoSingletonBase<T>.Instance; }
    }

    public bool isSingletonObject
    {
        get { return Instance == this; }
    }
}
