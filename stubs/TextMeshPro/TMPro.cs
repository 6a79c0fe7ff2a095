// Stand-in for TextMeshPro (TMPro), which cannot be had here: text components that keep their text
// and settings, with no font rendering.
using UnityEngine.UI;

namespace TMPro
{
    public enum TextOverflowModes { Overflow }

    public class TMP_Text : MaskableGraphic
    {
        public string text;
        public bool enableWordWrapping = true;
        public TextOverflowModes overflowMode;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
