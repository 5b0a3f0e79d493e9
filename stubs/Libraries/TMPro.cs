// Stand-in for TextMesh Pro (TMPro): text components that keep what the scripts set, for the
// host to show.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center = 514
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;

        public Color color { get; set; }

        public float fontSize { get; set; }

        public TextAlignmentOptions alignment { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
