// Stand-in for UnityEngine.UI.Graphic, Text, Image and RawImage (Unity UI): they hold what they would show.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        private static Material _defaultMaterial;

        private Material _material;

        public virtual Color color { get; set; } = Color.white;

        public virtual Material material
        {
            get
            {
                if (_material != null)
                {
                    return _material;
                }
                return _defaultMaterial ?? (_defaultMaterial = new Material(Shader.Find("UI/Default")));
            }
            set { _material = value; }
        }
    }

    public class Text : Graphic
    {
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// Empty here; Unity's RawImage has texture and uvRect, which this stub lacks.
    /// </summary>
    public class RawImage : Graphic
    {
    }
}
