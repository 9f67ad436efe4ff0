// Part of the Unity engine stand-in: UI Scrollbar (value and size clamped to 0..1; value fires onValueChanged).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        float m_Value, m_Size = 0.2f;
        /// <summary>
        /// This is a plain field, so changing it fires nothing; Unity's property setter re-applies
        /// the value and may invoke onValueChanged.
        /// </summary>
        public int numberOfSteps;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        public float value
        {
            get { float v = m_Value; if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1); return v; }
            set { Set(value, true); }
        }
        public void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool sendCallback)
        {
            float old = value;
            m_Value = Mathf.Clamp01(input);
            if (old == value) return;
            if (sendCallback) onValueChanged.Invoke(value);
        }
    }
}
