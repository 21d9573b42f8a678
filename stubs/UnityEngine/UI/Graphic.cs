// Stand-in for UnityEngine.UI's graphics: Graphic, Image, RawImage, Text; they keep what they would draw.
namespace UnityEngine.UI
{
    /// <summary>
    /// Concrete and draws nothing here, unlike Unity's Graphic, which is abstract.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
