// Part of the Unity engine stand-in: Selectable, the base of the interactive UI controls.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        internal static readonly List<Selectable> s_All = new List<Selectable>();
        bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get; set; }

        protected override void OnEnable() { base.OnEnable(); if (!s_All.Contains(this)) s_All.Add(this); }
        protected override void OnDisable() { s_All.Remove(this); base.OnDisable(); }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // The walk checks the CanvasGroup of every ancestor and never stops at
            // ignoreParentGroups, unlike Unity, where a group with that flag set ends the search.
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es != null && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }

        Selectable FindSelectable(Vector3 dir)
        {
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            Vector3 pos = transform.position;
            foreach (var s in s_All)
            {
                if (s == this || s == null || !s.IsInteractable() || !s.isActiveAndEnabled) continue;
                Vector3 d = s.transform.position - pos;
                float dot = Vector3.Dot(dir, d);
                if (dot <= 0) continue;
                float score = dot / d.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        public virtual Selectable FindSelectableOnUp() { return FindSelectable(Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return FindSelectable(Vector3.down); }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable()) Select();
        }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        /// <summary>
        /// Enter, exit and selection callbacks run no color tint, sprite swap or animation
        /// transition, as Unity's Selectable does.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }
}
