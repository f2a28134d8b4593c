/*
 * Lazy singleton base. Instance returns the cached component, otherwise finds one in the loaded
 * scenes, otherwise creates a GameObject named after the type and adds the component. Instance
 * itself never calls Init.
 */
using UnityEngine;

public abstract class MonoSingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public abstract void Init();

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

}
