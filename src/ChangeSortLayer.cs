/*
 * Runs in edit mode as well as play mode; its private method visits every descendant transform
 * depth first.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeSortLayer : MonoBehaviour
{
 
    public int AddSortOrder = 0;
    public bool ApplyNow = false;

    private void ChangeSort(Transform tran)
    {
        for (int i = 0; i < tran.childCount; i++)
        {
            ChangeSort(tran.GetChild(i));
        }
    }
}
