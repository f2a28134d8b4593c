// Stand-in for Unity UI (UnityEngine.UI, the uGUI package): controls keep their state; the vertical layout is computed.
namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Slider : MonoBehaviour
    {
        float v;
        // Kept within the default range 0..1, as Unity clamps to minValue..maxValue.
        public float value { get => v; set => v = Mathf.Clamp01(value); }
    }

    public class InputField : MonoBehaviour
    {
        string t = "";
        public string text { get => t; set => t = value ?? ""; }
    }

    // Stacks its active children from the top down, each at the left edge, keeping their sizes
    // (upper-left alignment, no padding or spacing).
    public class VerticalLayoutGroup : MonoBehaviour
    {
        internal void Arrange()
        {
            var rt = transform as RectTransform;
            if (rt == null) return;
            Rect r = rt.rect;
            float top = r.y + r.height;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform c)) continue;
                Vector2 size = c.sizeDelta;
                c.localPosition = new Vector3(r.x + size.x * c.pivot.x, top - size.y * (1 - c.pivot.y), c.localPosition.z);
                top -= size.y;
            }
        }
    }

    public static class LayoutRebuilder
    {
        // Lays out the groups under the rect, inner ones first, as Unity's immediate rebuild does.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            var groups = layoutRoot.GetComponentsInChildren<VerticalLayoutGroup>(true);
            for (int i = groups.Length - 1; i >= 0; i--) groups[i].Arrange();
        }
    }
}
