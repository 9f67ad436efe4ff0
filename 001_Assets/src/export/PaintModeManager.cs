/*
 * Keeps a list of decal layers for the renderers of one target object. Edits such as placing,
 * copying, deleting, reordering and tinting only mark the state dirty. Update then rebuilds the
 * composite at most once per frame and sets it as the main texture of every shared material. Init
 * must run first so there are renderers and an original texture to bake over. TearDownCompositing
 * puts the original texture back and releases the composite. While the left mouse button is held,
 * the selected layer follows the mouse according to Mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Paints decal layers onto a clothing item: keeps the layers, moves the selected one with the mouse and bakes them into the albedo.
[AddComponentMenu("")]
public class PaintModeManager : MonoBehaviour
{
    public enum PaintModificationMode
    {
        Nothing,
        Translate,
        Rotate,
        Reposition,
        Scale
    }

    /// <summary>
    /// Indexes 0 to 3 of SetMasterColor map to these properties; any other index throws.
    /// </summary>
    private static readonly string[] MasterColorProperties = { "_ColorA", "_ColorB", "_ColorC", "_ColorD" };

    public PaintModificationMode Mode;
    public string SelectedLayer;
    public List<PaintDecalLayer> Layers = new List<PaintDecalLayer>();

    private Renderer[] _renderers = new Renderer[0];
    private Texture _originalTexture;
    private Texture2D _composite;
    private Color _tint = Color.white;
    /// <summary>
    /// Set by UpdateLayers and by mouse edits. Update clears it by calling UpdateNow, so many edits
    /// in one frame cost one bake.
    /// </summary>
    private bool _dirty;

    public PaintDecalLayer this[string guid]
    {
        get { return GetLayer(guid); }
    }

    public PaintDecalLayer GetLayer(string guid)
    {
        return Layers.FirstOrDefault(l => l.GUID == guid);
    }

    public PaintDecalLayer GetCurrentLayer()
    {
        return GetLayer(SelectedLayer);
    }

    public void Init(GameObject target)
    {
        _renderers = target.GetComponentsInChildren<Renderer>();
        // The base to bake over is taken from the first renderer's shared material only.
        // TearDownCompositing restores this texture on every material.
        _originalTexture = _renderers.Length > 0 && _renderers[0].sharedMaterial != null ? _renderers[0].sharedMaterial.mainTexture : null;
        Layers.Clear();
        SelectedLayer = null;
        Mode = PaintModificationMode.Nothing;
        // Bakes at once so the target shows the tinted base with no layers before the first
        // Update.
        UpdateNow();
    }

    public void TearDownCompositing()
    {
        // Shared materials are edited, so every renderer that uses them shows the composite until
        // this restores the original.
        foreach (Renderer r in _renderers)
            foreach (Material m in r.sharedMaterials)
                if (m != null) m.mainTexture = _originalTexture;
        if (_composite != null)
            Destroy(_composite);
        _composite = null;
        _renderers = new Renderer[0];
        Layers.Clear();
        SelectedLayer = null;
    }

    public void SetMasterColor(int index, Color color)
    {
        foreach (Renderer r in _renderers)
            foreach (Material m in r.sharedMaterials)
                if (m != null) m.SetColor(MasterColorProperties[index], color);
    }

    public void SetTintColor(Color color)
    {
        _tint = color;
        UpdateLayers();
    }

    public void PlaceSymbol(string decalId)
    {
        // The new layer gets one above the highest priority, or 0 when there are none, so it is
        // drawn on top. It goes to the front of the list, where the top layer is listed.
        var layer = new PaintDecalLayer { Texture = AssetManager.GetDecal(decalId), Priority = Layers.Count == 0 ? 0 : Layers.Max(l => l.Priority) + 1 };
        layer.UpdateMaterial();
        Layers.Insert(0, layer);
        SelectedLayer = layer.GUID;
        UpdateLayers();
    }

    public void CopySymbol(string guid)
    {
        PaintDecalLayer source = GetLayer(guid);
        if (source == null)
            return;
        PaintDecalLayer copy = source.Copy();
        // The copy is offset by 0.05 right and 0.05 down in UV, so a layer at (0.5,0.5) is copied
        // to (0.55,0.45).
        copy.Position += new Vector2(0.05f, -0.05f);
        // The source was found, so Layers is not empty and Max has values to compare.
        copy.Priority = Layers.Max(l => l.Priority) + 1;
        Layers.Insert(0, copy);
        SelectedLayer = copy.GUID;
        UpdateLayers();
    }

    public void DeleteLayer(string guid)
    {
        Layers.RemoveAll(l => l.GUID == guid);
        if (SelectedLayer == guid)
            SelectedLayer = Layers.Count > 0 ? Layers[0].GUID : null;
        UpdateLayers();
    }

    // Higher priority is drawn on top and listed first.
    public void SetLayerPrioities(SWTuple<string, float>[] priorities)
    {
        foreach (SWTuple<string, float> p in priorities)
        {
            PaintDecalLayer layer = GetLayer(p.Item1);
            if (layer != null) layer.Priority = p.Item2;
        }
        Layers = Layers.OrderByDescending(l => l.Priority).ToList();
        UpdateLayers();
    }

    public void UpdateLayers()
    {
        _dirty = true;
    }

    public void UpdateNow()
    {
        _dirty = false;
        Texture2D albedo = Composite();
        foreach (Renderer r in _renderers)
            foreach (Material m in r.sharedMaterials)
                if (m != null) m.mainTexture = albedo;
    }

    public Texture2D Composite()
    {
        var source = _originalTexture as Texture2D;
        // Without a Texture2D base, the composite is 512×512 and starts from white.
        int w = source != null ? source.width : 512, h = source != null ? source.height : 512;
        // The existing texture is reused while its size still matches, and a new one is made only
        // when the size changes.
        if (_composite == null || _composite.width != w || _composite.height != h)
            _composite = new Texture2D(w, h, TextureFormat.RGBA32, false);
        var pixels = new Color[w * h];
        // Layers are blended in ascending priority, so higher-priority layers are applied later
        // and cover the ones below them.
        var order = Layers.OrderBy(l => l.Priority).ToList();
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                // Each pixel starts as the base colour times the tint set by SetTintColor.
                Color c = (source != null ? source.GetPixel(x, y) : Color.white) * _tint;
                // Samples at the pixel centre: on a 512-wide texture, x = 0 gives u = 0.5/512.
                var uv = new Vector2((x + 0.5f) / w, (y + 0.5f) / h);
                foreach (PaintDecalLayer layer in order)
                    c = layer.BlendOver(c, uv);
                pixels[y * w + x] = c;
            }
        _composite.SetPixels(pixels);
        _composite.Apply();
        return _composite;
    }

    public void Update()
    {
        PaintDecalLayer layer = GetCurrentLayer();
        // Edits apply only while a layer is selected, Mode is not Nothing and the left mouse
        // button is held.
        if (layer != null && Mode != PaintModificationMode.Nothing && Input.GetMouseButton(0))
        {
            float dx = Input.GetAxis("Mouse X"), dy = Input.GetAxis("Mouse Y");
            switch (Mode)
            {
                case PaintModificationMode.Translate: layer.Position += new Vector2(dx, dy) * 0.01f; break;
                case PaintModificationMode.Rotate: layer.Rotation += dx * 2f; break;
                // The per-frame factor is clamped to at least 0.1, so Scale cannot be multiplied
                // to zero or turned negative.
                case PaintModificationMode.Scale: layer.Scale *= Mathf.Max(0.1f, 1f + dx * 0.01f); break;
                // Screen position is mapped to 0 to 1, so a mouse at (960,540) on a 1920×1080
                // screen places the decal at UV (0.5,0.5).
                case PaintModificationMode.Reposition: layer.Position = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height); break;
            }
            _dirty = true;
        }
        if (_dirty)
            UpdateNow();
    }
}
