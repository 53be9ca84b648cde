// Stand-in for Unity's GUIText, TextMesh and GUIUtility: they hold their values and draw nothing.
namespace UnityEngine
{
    public enum FontStyle
    {
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public Vector2 pixelOffset;

        public bool HitTest(Vector3 screenPosition)
        {
            return false;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIUtility
    {
        static string systemCopyBuffer { get; set; } = "";
    }
}
