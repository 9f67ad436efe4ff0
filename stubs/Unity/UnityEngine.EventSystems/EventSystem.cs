// Part of the Unity engine stand-in: EventSystem (selection kept; no raycasting, so the pointer is over no UI object).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        GameObject m_Selected;
        bool m_Selecting;

        /// <summary>
        /// The last enabled system is current, and setting one not yet listed adds it; Unity keeps
        /// the first enabled system current and ignores systems not in its list.
        /// </summary>
        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null; }
            set { s_Systems.Remove(value); if (value != null) s_Systems.Add(value); }
        }

        public bool alreadySelecting { get { return m_Selecting; } }
        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        protected override void OnEnable() { base.OnEnable(); current = this; }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting || selected == m_Selected) return;
            m_Selecting = true;
            try
            {
                var old = m_Selected;
                if (old != null)
                    foreach (var h in Handlers<IDeselectHandler>(old)) h.OnDeselect(pointer);
                m_Selected = selected;
                if (selected != null)
                    foreach (var h in Handlers<ISelectHandler>(selected)) h.OnSelect(pointer);
            }
            finally { m_Selecting = false; }
        }

        internal static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
            {
                var b = c as Behaviour;
                if (c is T t && (b == null || b.isActiveAndEnabled)) list.Add(t);
            }
            return list;
        }

        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}
