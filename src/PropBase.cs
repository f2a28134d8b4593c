/*
 * Base for props a dinosaur spawns; Recycle hands the prop back to its owner's dinosaurProp, so
 * selfDinosaur must be set first.
 */
using UnityEngine;

public class PropBase : MonoBehaviour
{
    public PropType curPropType;
    public int attack;
    public DinosaurControllerBase selfDinosaur;

    public virtual void Setup(DinosaurControllerBase dinosaur)
    {
    }

    public virtual void Recycle()
    {
        selfDinosaur.dinosaurProp.RecycleProp(this);
    }
}
