/*
 * Singleton MonoBehaviour whose Init only renames its GameObject.
 */
using UnityEngine;

public class CoroutineManager : MonoSingletonBase<CoroutineManager>
{
    public override void Init()
    {
        this.gameObject.name = "CoroutineManager";
    }
}
