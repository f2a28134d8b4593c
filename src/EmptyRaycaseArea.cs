/*
 * A Graphic that clears its mesh, so it draws nothing while its rect still takes UI raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyRaycaseArea : MaskableGraphic
{
    protected EmptyRaycaseArea()
    {
        useLegacyMeshGeneration = false;
    }
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        toFill.Clear();
    }
 
}
