// Stand-in for the Unity engine: UI components that keep their values and draw nothing.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element with a colour.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        private Color currentColor = Color.white;

        public Color color { get { return currentColor; } set { currentColor = value; } }
    }

    public class Text : Graphic
    {
        private string content = "";

        public string text { get { return content; } set { content = value; } }
    }

    /// <summary>
    /// Keeps its sprite and a fill amount held within 0..1.
    /// </summary>
    public class Image : Graphic
    {
        private Sprite currentSprite;
        private float fill = 1f;

        public Sprite sprite { get { return currentSprite; } set { currentSprite = value; } }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    /// <summary>
    /// Raises onValueChanged with the new value whenever its value changes.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float currentValue;

        public float value
        {
            get { return currentValue; }
            set
            {
                if (currentValue != value)
                {
                    currentValue = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
