/*
 * Places 3D models under a dedicated model camera on a grid and crops RawImages so each shows one
 * grid cell of that camera's render. SetModelPos turns the orthographic size and the grid's column
 * and row counts into cell positions in modelPoss. ShowModels and ShowDNAModel clear the models in
 * modeTrans, recompute positions for the given grid (2×1 when none is given), place new models,
 * call back, and then set each RawImage's uvRect to its cell. ShowModels destroys the old models,
 * while ShowDNAModel returns them to the resource pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Column and row counts that replace the manager's default 2×1 layout when passed in.
/// </summary>
public class ModelGrid
{
    public int widthCount ;

    public int heightCount;

    public ModelGrid(int w,int h)
    {
        this.widthCount = w;
        this.heightCount = h;
    }
}

public class ModelCameraManager : MonoSingletonBase<ModelCameraManager>
{
    public Camera modelCamera;

    private readonly int WidthCount = 2;

    private readonly int HeightCount = 1;

    /// <summary>
    /// Local positions of the cells under the camera, in row-major order and rebuilt by
    /// SetModelPos.
    /// </summary>
    List<Vector3> modelPoss = new List<Vector3>();

    /// <summary>
    /// Models currently shown, replaced on each ShowModels or ShowDNAModel call.
    /// </summary>
    List<Transform> modeTrans = new List<Transform>();

    public override void Init()
    {
        SetModelPos();
    }

    public void SetModelCameraActive(bool acitve)
    {
        modelCamera.gameObject.SetActive(acitve);
    }

    void SetModelPos(ModelGrid modelGrid = null)
    {
        // Half the camera's vertical view in world units, used as the half-extent on both axes, so
        // the grid spans a square of side 2×size.
        float width = modelCamera.orthographicSize;
        modelPoss.Clear();
        float wc = WidthCount;
        float hc = HeightCount;

        if (modelGrid != null)
        {
            wc = modelGrid.widthCount;
            hc = modelGrid.heightCount;
        }
        // Rows form the outer loop, so the cell index is row × columns + column.
        for (int row = 0; row < hc; row++)
        {
            for (int column = 0; column < wc; column++)
            {
                // X is the column's centre; for example, size 5 and 2 columns give column 0 → -5 +
                // 5 × (0.5) = -2.5 and column 1 → 2.5.
                float tempX = -width + width * 2 / wc * (column + 0.5f);
                // Y is the bottom edge of the row, not its centre; with one row it is -size.
                float tempY = -width + width * 2 / hc * (row);
                Vector3 tempVec = new Vector3(tempX, tempY, 12);
                modelPoss.Add(tempVec);
            }
        }
    }

    /// <summary>
    /// Wraps the single id and image in lists and hands the first loaded transform to the callback.
    /// </summary>
    public void ShowModel(string id, RawImage rawImage, System.Action<Transform> LoadedCallBack, ModelGrid modelGrid = null)
    {
        var idsList = new List<string>();
        idsList.Add(id);

        var rawImages = new List<RawImage>();
        rawImages.Add(rawImage);

        ShowModels(idsList, rawImages, (gos) =>
        {
            LoadedCallBack.Invoke(gos[0]);
        }, modelGrid);
    }
    
    
    
    public void ShowModels(List<string> ids, List<RawImage> rawImages, System.Action<List<Transform>> LoadedCallBack, ModelGrid modelGrid = null)
    {
        // Old models are destroyed at once so they are gone before new ones take the same
        // positions.
        for (int i = 0; i < modeTrans.Count; i++)
        {
            if (modeTrans[i] != null)
            {
                GameObject.DestroyImmediate(modeTrans[i].gameObject);
            }
        }
        modeTrans.Clear();
        SetModelPos(modelGrid);

        for (int i = 0; i < ids.Count; i++)
        {
            // Ids are parsed as integers, so a non-numeric id throws FormatException and stops
            // loading at that point.
            string pName = SingletonBase<SelfAnimalData>.Instance.GetPrefabName(int.Parse(ids[i]));
            var go = MonoSingletonBase<ResourcesManager>.Instance.LoadModel(pName).transform;
            go.gameObject.SetActive(true);
            go.SetParent(modelCamera.transform);
            // Model i takes cell i, so there may be no more ids than columns × rows.
            go.localPosition = modelPoss[i];
            go.name = i.ToString();
            go.Rotate(new Vector3(45, 221, 21));
            go.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            modeTrans.Add(go);
        }

        // Runs after every model is placed but before any RawImage is cropped.
        if (LoadedCallBack != null)
        {
            LoadedCallBack.Invoke(modeTrans);
        }

        if (rawImages != null)
        {
            float wC = WidthCount;
            float hC = HeightCount;

            if (modelGrid != null)
            {
                wC = modelGrid.widthCount;
                hC = modelGrid.heightCount;
            }
            for (int i = 0; i < rawImages.Count; i++)
            {
                // (int)(i / wC) is the row, and dividing by hC gives that row's uv y; for example,
                // with 2×1 and i = 1, y = 0 and x = (1 % 2) / 2 = 0.5, giving the right half (0.5,
                // 0, 0.5, 1).
                var yIndex = (int)(i / wC) / hC;
                var xIndex = ((i % (wC)) / (wC));
                Rect rect = new Rect(xIndex, yIndex, 1.0f / wC, 1.0f / hC);
                rawImages[i].uvRect = rect;
                // SetNativeSize sizes the image to the texture size times the uvRect size, which
                // is one cell in pixels.
                rawImages[i].SetNativeSize();
            }
        }
    }

    public void ShowDNAModel(string name, RawImage rawImage, System.Action<Transform> LoadedCallBack, ModelGrid modelGrid)
    {
        for (int i = 0; i < modeTrans.Count; i++)
        {
            if (modeTrans[i] != null)
            {
                // Previous models go back to the pool rather than being destroyed.
                MonoSingletonBase<ResourcesManager>.Instance.RecyclePoolAnimal(modeTrans[i]);
            }
        }
        modeTrans.Clear();
        SetModelPos(modelGrid);

        var go = MonoSingletonBase<ResourcesManager>.Instance.LoadPoolAnimal(name,modelCamera.transform);
        // On a failed load the method logs and returns, leaving modeTrans empty and skipping the
        // callback and the image setup.
        if(go == null)
        {
            Debug.LogError("ShowModel Load failed with path: " + name);
            return;
        }
        go.gameObject.SetActive(true);
        go.SetParent(modelCamera.transform);
        go.localPosition = modelPoss[0];
        go.name = name;
        // The x and z angles are the cell's local x and y, plus 150 degrees about y.
        go.Rotate(new Vector3( go.localPosition.x, 150, go.localPosition.y));

        modeTrans.Add(go);

        if (LoadedCallBack != null)
        {
            LoadedCallBack.Invoke(modeTrans[0]);
        }

        if (rawImage != null)
        {
            float wC = WidthCount;
            float hC = HeightCount;
            if (modelGrid != null)
            {
                wC = modelGrid.widthCount;
                hC = modelGrid.heightCount;
            }
            // Always crops the bottom-left cell, matching modelPoss[0].
            Rect rect = new Rect(0, 0, 1.0f / wC, 1.0f / hC);
            rawImage.uvRect = rect;
            rawImage.SetNativeSize();
        }
    }

    
}
