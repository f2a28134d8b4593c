using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instantiates prefabs from Resources: UI/Panel, UI/Item and Model. Preview models can be
/// recycled and handed out again by name instead of being destroyed.
/// </summary>
public class ResourcesManager : MonoSingletonBase<ResourcesManager>
{
    private Dictionary<string, List<Transform>> animalPool = new Dictionary<string, List<Transform>>();

    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
        gameObject.name = "ResourcesManager";
    }

    public GameObject LoadUIPanel(string name)
    {
        return Instantiate(Resources.Load<GameObject>("UI/Panel/" + name));
    }

    public GameObject LoadUIItem(string name)
    {
        return Instantiate(Resources.Load<GameObject>("UI/Item/" + name));
    }

    public GameObject LoadModel(string name)
    {
        return Instantiate(Resources.Load<GameObject>("Model/" + name));
    }

    /// <summary>
    /// The panel is built on a later frame and handed to callback, as an async load would.
    /// </summary>
    public void LoadUIPanelAsync(string name, Action<GameObject> callback)
    {
        StartCoroutine(LoadUIPanelRoutine(name, callback));
    }

    private IEnumerator LoadUIPanelRoutine(string name, Action<GameObject> callback)
    {
        yield return null;
        GameObject panel = LoadUIPanel(name);
        if (callback != null)
        {
            callback(panel);
        }
    }

    /// <summary>
    /// A recycled model of that name when one is kept, else a new one; parented under parent and
    /// named after name (the pool key). The caller activates it.
    /// </summary>
    public Transform LoadPoolAnimal(string name, Transform parent)
    {
        Transform model = null;
        List<Transform> pool;
        if (animalPool.TryGetValue(name, out pool))
        {
            // Entries destroyed since they were recycled compare equal to null and are skipped.
            while (model == null && pool.Count > 0)
            {
                model = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }
        }
        if (model == null)
        {
            model = LoadModel(name).transform;
        }
        model.name = name;
        model.SetParent(parent);
        return model;
    }

    /// <summary>
    /// Deactivates the model and keeps it under this manager, keyed by its name.
    /// </summary>
    public void RecyclePoolAnimal(Transform model)
    {
        model.gameObject.SetActive(false);
        model.SetParent(transform);
        List<Transform> pool;
        if (!animalPool.TryGetValue(model.name, out pool))
        {
            pool = new List<Transform>();
            animalPool.Add(model.name, pool);
        }
        pool.Add(model);
    }
}
