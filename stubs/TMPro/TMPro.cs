// Stand-in for the TextMesh Pro package's text components. Not TextMesh Pro: the text is kept,
// not drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
