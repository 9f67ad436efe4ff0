// Part of the Unity engine stand-in: UI Image (values held).
namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the image settings; hasBorder is always false here, while Unity reports whether the
    /// sprite has a border.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool fillCenter { get; set; } = true;
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public bool hasBorder { get { return false; } }
        public float pixelsPerUnit { get { return sprite != null ? sprite.pixelsPerUnit / 100f : 1f; } }
        public override Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
        public virtual float minWidth { get { return 0; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredWidth { get { return sprite != null ? sprite.rect.width / pixelsPerUnit : 0; } }
        public virtual float preferredHeight { get { return sprite != null ? sprite.rect.height / pixelsPerUnit : 0; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }
}
