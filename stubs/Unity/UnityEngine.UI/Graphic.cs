// Part of the Unity engine stand-in: Graphic and MaskableGraphic (values held; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        Material m_Material;
        // As in Unity, a graphic with no material of its own answers with a default one.
        public virtual Material material { get { return m_Material ?? (m_Material = new Material(Shader.Find("UI/Default"))); } set { m_Material = value; } }
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public virtual Texture mainTexture { get { return null; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }
}
