// Stand-in for TextMeshPro (TMPro): a UI text that keeps its text and colour; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        string t = "";
        public string text { get => t; set => t = value ?? ""; }
        public void SetText(string sourceText) => text = sourceText;
    }
}
