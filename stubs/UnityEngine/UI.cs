// Stand-in for the Unity engine's UI module: Text, Image, RawImage, Button (onClick), ScrollRect and
// InputField keep what they are given; the start prints the text of the active labels.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        /// <summary>
        /// Stored as given in this stub, whereas Unity's Image clamps fillAmount to the range 0 to
        /// 1.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>
        /// Only stored in this stub, whereas Unity's ScrollRect derives this value from the content
        /// and viewport bounds and moves the content when it is set.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class InputField : Selectable
    {
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }
}
