// Stand-in for the Unity engine's UI components: Image and Text keep their values (sprite, colour,
// fill, text) for the host to print; nothing is rendered.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public int fillOrigin;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }
}
