/*
 * Keeps one cached instance for each panel type and parents it under the canvas layer whose name
 * matches the panel's layer type. Init must run first, because it collects the canvas, the camera
 * and the layers. ShowPanel reuses a cached panel or loads it asynchronously, then caches, places
 * and shows it in the callback. InitAllPanel instead loads every type synchronously and leaves
 * them hidden. Showing a panel makes it the last sibling, so it draws above the others in its
 * layer.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UIMgr {

    private static Dictionary<PanelType, BasePanel> panelDict = new Dictionary<PanelType, BasePanel>();
    private static List<Transform> layers;
    private static Transform uiCanvas;
    public static Camera uiCarmera;

    static bool isInitAll = false;

    public static void Init()
    {
        uiCanvas = GameObject.Find("UICanvas").transform;
        uiCarmera = GameObject.Find("UICamera").GetComponent<Camera>();
        layers = new List<Transform>();
        // Each direct child of the canvas counts as a layer and is matched to panels by its name.
        for (int i = 0; i < uiCanvas.childCount; i++)
        {
            layers.Add(uiCanvas.GetChild(i));
        }
    }

	public static void ShowPanel(PanelType panelType,object param = null)
    {
        BasePanel panel = null;
        if (panelDict.TryGetValue(panelType,out panel))
        {
            CallbackShowPanel(panel, param);
        }
        else
        {
            ResourcesManager.Instance.LoadUIPanelAsync(panelType.ToString(), (obj) =>
            {
                // This is checked again because a second ShowPanel call for the same type, started
                // while this load was pending, may have cached its panel first. In that case the
                // cached panel is shown.
                if (panelDict.ContainsKey(panelType))
                {
                    panelDict.TryGetValue(panelType, out panel);
                    CallbackShowPanel(panel, param);
                }
                else
                {
                    panel = obj.GetComponent<BasePanel>();
                    panel.Init();
                    panelDict.Add(panelType, panel);

                    // There is no break, so if several layers share the name, the panel ends under
                    // the last one. If none matches, the parent is not changed here.
                    for (int i = 0; i < layers.Count; i++)
                    {
                        if (panel.uiLayerType.ToString().Equals(layers[i].name))
                        {
                            panel.transform.SetParent(layers[i]);
                        }
                    }

                    // Zero offsets make the rect fill its anchor area. Position, rotation and
                    // scale are reset because SetParent keeps world values by default.
                    RectTransform rect = panel.GetComponent<RectTransform>();
                    rect.offsetMax = Vector3.zero;
                    rect.offsetMin = Vector3.zero;
                    panel.transform.localPosition = Vector3.zero;
                    panel.transform.rotation = Quaternion.identity;
                    panel.transform.localScale = Vector3.one;
                    panel.transform.SetAsLastSibling();
                    // A null param selects the parameterless Show overload.
                    if (param != null)
                        panel.Show(param);
                    else
                        panel.Show();
                }
            });
        }
    }

    public static void CallbackShowPanel(BasePanel panel, object param = null)
    {
        panel.transform.SetAsLastSibling();
        if (param != null)
            panel.Show(param);
        else
            panel.Show();
    }

    public static void HidePanel(PanelType panelType)
    {
        BasePanel panel = null;
        // Types that were never loaded are ignored.
        if (panelDict.TryGetValue(panelType,out panel))
        {
            panel.Hide();
        }
    }


    /// <summary>
    /// Loads PanelType values 0 to 9 synchronously and leaves them hidden; a later call returns at
    /// once. Dictionary.Add throws if a type is already cached, so run it before ShowPanel loads
    /// anything.
    /// </summary>
    public static void InitAllPanel()
    {
        if (isInitAll)
        {
            return;
        }
        for (int i = 0; i < (int)PanelType.Count; i++)
        {
            GameObject obj = ResourcesManager.Instance.LoadUIPanel(((PanelType)i).ToString());
            BasePanel panel = obj.GetComponent<BasePanel>();
            panel.Init();
            // Unlike ShowPanel, panels loaded here stay hidden until they are shown.
            panel.gameObject.SetActive(false);
            panelDict.Add((PanelType)i, panel);
            for (int j = 0; j < layers.Count; j++)
            {
                if (panel.uiLayerType.ToString().Equals(layers[j].name))
                {
                    panel.transform.SetParent(layers[j]);
                }
            }

            RectTransform rect = panel.GetComponent<RectTransform>();
            rect.offsetMax = Vector3.zero;
            rect.offsetMin = Vector3.zero;
            panel.transform.localPosition = Vector3.zero;
            panel.transform.rotation = Quaternion.identity;
            panel.transform.localScale = Vector3.one;
        }
        isInitAll = true;
    }

    public static bool IsInitAll()
    {
        return isInitAll;
    }

    public static readonly List<string> MatchItemBgs = new List<string>()
    {
        "bg-hong",
        "bg-huang",
        "bg-hui",
        "bg-lan",
        "bg-lv",
        "bg-meihong",
        "bg-tianlan",
        "bg-zi",
        "bg-zihong",
        "bg-zong"
    };

    /// <summary>
    /// Colours are hex strings in #RRGGBB form, ten of them, the same count as MatchItemBgs.
    /// </summary>
    public static readonly List<string> npcColors = new List<string>()
    {
        "#AB4140",
        "#E6D66C",
        "#97AEB3",
        "#497CC4",
        "#3FA64D",
        "#B1486A",
        "#79E5E6",
        "#8059D4",
        "#DC78D3",
        "#8E6D54"
    };
}
