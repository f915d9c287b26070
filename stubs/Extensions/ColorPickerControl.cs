// Stand-in for Unity UI Extensions' ColorPickerControl: the picked colour and its change event; no picker UI.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions.ColorPicker
{
    [Serializable]
    public class ColorChangedEvent : UnityEvent<Color> { }

    public class ColorPickerControl : MonoBehaviour
    {
        public ColorChangedEvent onValueChanged = new ColorChangedEvent();

        [SerializeField] Color m_CurrentColor = new Color(0, 0, 0, 1);

        /// <summary>Setting a different colour raises onValueChanged with it.</summary>
        public Color CurrentColor
        {
            get { return m_CurrentColor; }
            set
            {
                if (m_CurrentColor.Equals(value)) return;
                m_CurrentColor = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
