// Part of the Unity engine stand-in: UI ScrollRect (normalized position kept, clamped to 0..1; changes fire onValueChanged).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 m_Position = new Vector2(0f, 1f);
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get { return m_Position; }
            set
            {
                var p = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (p == m_Position) return;
                m_Position = p;
                if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(p.x);
                if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(p.y);
                // The event fires at once from the setter; Unity raises onValueChanged later, in
                // LateUpdate, once the content has moved.
                onValueChanged.Invoke(p);
            }
        }
    }
}
