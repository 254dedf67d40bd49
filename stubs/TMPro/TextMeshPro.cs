// Stand-in for TextMesh Pro (TMPro): TMP_Text holds its text, color and font size; the UGUI and 3D variants; an input field holding its text.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text { get; set; } = "";
        public float fontSize = 36f;

        public float alpha { get { return color.a; } set { color.a = value; } }

        public void SetText(string text) { this.text = text; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    // The host's `type` command puts the typed text here.
    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public string text { get; set; } = "";
    }
}
