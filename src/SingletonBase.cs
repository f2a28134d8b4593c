/*
 * Lazily creates a single shared T on the first Instance access, using its parameterless
 * constructor. Instance never calls Init, which does nothing unless a subclass overrides it.
 */
using UnityEngine;

public abstract class SingletonBase<T> where T:new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }

    public virtual void Init()
    {

    }
}
