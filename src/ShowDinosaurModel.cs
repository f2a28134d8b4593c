/*
 * Shows a single dinosaur model under container and places the camera for it from per-id data. The
 * model is kept until a different id is requested; then the old one is destroyed and the new
 * prefab is loaded.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ShowDinosaurModel : MonoBehaviour
{
    public Transform container;
    public Transform cameraTransform;
    public GameObject dinasourModelGO;
    public AnimatorMgr animatorMgr;

    public int id;
    public void LoadModel(int id)
    {
        // Because id is a serialized field, a request for the id it already holds loads nothing,
        // even when no model has been loaded yet.
        if (this.id != id)
        {
            UnLoadModel();
            this.id = id;
            string prefabName = SingletonBase<SelfAnimalData>.Instance.GetPrefabName(id);
            GameObject loadModle = MonoSingletonBase<ResourcesManager>.Instance.LoadModel(prefabName);
            loadModle.transform.SetParent(container);
            loadModle.transform.localPosition = Vector3.zero;
            loadModle.transform.localRotation = Quaternion.identity;
            loadModle.transform.localScale = Vector3.one;
            loadModle.SetActive(true);
            dinasourModelGO = loadModle;
            animatorMgr = loadModle.GetComponentInChildren<AnimatorMgr>();
            // The animator is initialised before callers such as GameOverPanel use animatorMgr.
            animatorMgr.Init();

            cameraTransform.localPosition = SingletonBase<GameOverCameraData>.Instance.GetCameraDistance(id);
            cameraTransform.localRotation = Quaternion.Euler(SingletonBase<GameOverCameraData>.Instance.GetCameraAngle(id));
        }
    }

    private void UnLoadModel()
    {
        if(dinasourModelGO!=null)
        Destroy(dinasourModelGO);
    }
}
