// Stand-in for UnityEngine.UI: Graphic (Text, RawImage, Image), Button, Toggle, Slider, layout groups
// and RectOffset; plain stored values the scripts set and the host reads.
namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        private Material _material;

        public Color color { get; set; } = Color.white;

        /// <summary>A material of its own, made on first use.</summary>
        public Material material
        {
            // Unity instead returns the shared default material while none is set, so there two
            // graphics can give back the same object.
            get { return _material ??= new Material(); }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Image : Graphic
    {
    }

    public class Selectable : MonoBehaviour
    {
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public bool childControlWidth { get; set; }
        public bool childControlHeight { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
