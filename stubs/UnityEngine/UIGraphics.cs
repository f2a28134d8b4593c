// Stand-in for Unity UI (UnityEngine.UI, the uGUI package): graphics keep what they would show; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    // The mesh a graphic hands to the canvas: vertices (position, colour) and triangles.
    public class VertexHelper
    {
        internal readonly List<Vector3> positions = new List<Vector3>();
        internal readonly List<Color> colors = new List<Color>();
        internal readonly List<int> indices = new List<int>();
        public void Clear()
        {
            positions.Clear();
            colors.Clear();
            indices.Clear();
        }

        internal void AddVert(Vector3 position, Color color)
        {
            positions.Add(position);
            colors.Add(color);
        }

        internal void AddTriangle(int a, int b, int c) => indices.AddRange(new[] { a, b, c });
    }

    public class Graphic : MonoBehaviour
    {
        internal readonly VertexHelper mesh = new VertexHelper();
        public Color color { get; set; } = Color.white;
        protected bool useLegacyMeshGeneration { get; set; } = true;
        RectTransform RectT => transform as RectTransform;

        // Unity rebuilds the mesh of a graphic that becomes enabled before the canvas draws it.
        void OnEnable() => OnPopulateMesh(mesh);

        // Default mesh: one quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = RectT != null ? RectT.rect : new Rect(0, 0, 0, 0);
            vh.AddVert(new Vector3(r.x, r.y), color);
            vh.AddVert(new Vector3(r.x, r.y + r.height), color);
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height), color);
            vh.AddVert(new Vector3(r.x + r.width, r.y), color);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // As Unity's SetNativeSize: the rect stops stretching with its anchors. Placeholder art has no
        // pixel size here, so the size the rect already has is kept.
        internal void CollapseAnchors()
        {
            if (RectT != null) RectT.anchorMax = RectT.anchorMin;
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

        public void SetNativeSize()
        {
            if (sprite != null) CollapseAnchors();
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);

        public void SetNativeSize()
        {
            if (texture != null) CollapseAnchors();
        }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }
}
