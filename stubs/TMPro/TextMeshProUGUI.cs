// Stand-in for TextMeshPro's UI text (TMPro.TextMeshProUGUI): keeps its text, size and colour.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36;
    }
}
