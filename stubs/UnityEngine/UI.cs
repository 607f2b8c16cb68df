// Stand-in for Unity's UI package: graphics, buttons, toggles and input fields hold their state only.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public float colorMultiplier;
    }

    public class Selectable : MonoBehaviour
    {
        public ColorBlock colors;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain field here, so setting it fires no value-changed event as Unity's Toggle does.
        /// </summary>
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
