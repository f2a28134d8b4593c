using UnityEngine;

/// <summary>
/// Base of every UI panel. UIMgr loads the panel prefab, calls Init once, parents it to the canvas
/// layer named by uiLayerType, then opens and closes it through Show and Hide.
/// </summary>
public class BasePanel : MonoBehaviour
{
    /// <summary>
    /// Set per panel prefab; must match the name of a UICanvas child.
    /// </summary>
    public UILayerType uiLayerType = UILayerType.Default;

    public virtual void Init()
    {
        // Named after its class, without the "(Clone)" suffix, so the hierarchy lists panels by type.
        gameObject.name = GetType().Name;
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Panels that need data (MatchPanel, NewDinosaurPanel) override this and call base.Show(param),
    /// which runs the virtual Show().
    /// </summary>
    public virtual void Show(object param)
    {
        Show();
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
