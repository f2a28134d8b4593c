/*
 * An internal interface giving implementers one read-only flag, isSingletonObject, visible only
 * within this assembly.
 */
using UnityEngine;

internal interface ISingletonMonoBehaviour
{

    bool isSingletonObject { get; }

}
