// Stand-in for UnityEngine.UI Graphic, MaskableGraphic, Text, Image and RawImage: plain holders, nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}
