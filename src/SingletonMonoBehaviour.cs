using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the scene's T, or a new "(Singleton)"-named object carrying one.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour, ISingletonMonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (null == instance)
            {
                instance = FindObjectOfType<T>();
                if (null == instance)
                {
                    instance = new GameObject
                    {
                        name = "(Singleton)" + typeof(T)
                    }.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public bool isSingletonObject
    {
        get { return instance == this; }
    }
}
