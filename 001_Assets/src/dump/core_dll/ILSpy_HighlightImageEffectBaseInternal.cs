/*
 * Draws the highlighted clickable's renderers into a camera command buffer with a flat material,
 * then runs the edge-highlight shader over the finished frame. Start calls Setup to create the
 * materials and the quad, builds the buffer, and attaches it to the camera at BeforeImageEffects.
 * LateUpdate rebuilds the same buffer every frame, so it follows whichever clickable is currently
 * highlighted. Each rebuild first blits the active target onto itself through the ClearAlpha
 * material, then draws the highlighted renderers. OnRenderImage then blits the frame through the
 * edge material, whose _Threshold and color are set during the rebuild.
 */
using App;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;

[AddComponentMenu("")]
public class HighlightImageEffectBaseInternal : MonoBehaviour
{
  public Shader EdgeHighlightAlpha;
  public Shader ClearAlpha;
  public Shader BlurAlpha;
  public Material ItemMaterial;
  private Material _alphaClearMaterial;
  private Material _edgeHighlightAlpha;
  private Material _blurAlpha;
  private Mesh _fullscreenQuad;
  private Matrix4x4 _ortho;
  private CommandBuffer _buffer;
  public float Threshold = 0.2f;

  public void Setup()
  {
    // Maps the unit square to clip space, so the quad's vertices at z = 0.1 fall inside the -1 to
    // 100 depth range.
    this._ortho = Matrix4x4.Ortho(0.0f, 1f, 0.0f, 1f, -1f, 100f);
    this._alphaClearMaterial = new Material(this.ClearAlpha);
    this._blurAlpha = new Material(this.BlurAlpha);
    this._edgeHighlightAlpha = new Material(this.EdgeHighlightAlpha);
    this._fullscreenQuad = new Mesh();
    this._fullscreenQuad.vertices = new Vector3[4]
    {
       new Vector3(0.0f, 0.0f, 0.1f),
       new Vector3(1f, 0.0f, 0.1f),
       new Vector3(1f, 1f, 0.1f),
       new Vector3(0.0f, 1f, 0.1f)
    };
    this._fullscreenQuad.uv = new Vector2[4]
    {
       new Vector2(0.0f, 0.0f),
       new Vector2(0.0f, 1f),
       new Vector2(1f, 1f),
       new Vector2(1f, 0.0f)
    };
    this._fullscreenQuad.triangles = new int[6]
    {
       0,
       1,
       2,
       0,
       2,
       3
    };
  }

  private void RegenerateBuffer()
  {
    // Threshold is pushed on every rebuild, so a changed value takes effect on the next frame.
    this._edgeHighlightAlpha.SetFloat("_Threshold", this.Threshold);
    if (this._buffer == null)
    {
      this._buffer = new CommandBuffer();
      this._buffer.name = "Highlight Clickable";
    }
    else
      this._buffer.Clear();
    this._buffer.Blit((RenderTargetIdentifier) BuiltinRenderTextureType.CurrentActive, (RenderTargetIdentifier) BuiltinRenderTextureType.CurrentActive, this._alphaClearMaterial);
    // When nothing is highlighted, the buffer holds only the alpha blit, and the material colors
    // keep their previous values.
    if (!((Object)ClickableBaseInternal.HightlightedClickable != (Object)null) || !((Object)ClickableBaseInternal.HightlightedClickable.Renderer != (Object)null))
      return;
    Renderer[] componentsInChildren = ((Component)ClickableBaseInternal.HightlightedClickable).GetComponentsInChildren<Renderer>();
    foreach (Renderer renderer in componentsInChildren)
    {
      if (!((Object)renderer == (Object)null) && renderer.enabled)
      {
        // Only materials below queue 2400 are drawn, which skips AlphaTest (2450) and Transparent
        // (3000). The submesh index advances only for materials that pass, so queues 2000, 3000,
        // 2000 draw submeshes 0 and 1.
        if (renderer.sharedMaterials.Length > 1)
        {
          int index = 0;
          foreach (Material sharedMaterial in renderer.sharedMaterials)
          {
            if (!((Object)sharedMaterial == (Object)null) && sharedMaterial.renderQueue < 2400)
            {
              this._buffer.DrawRenderer(renderer, this.ItemMaterial, index);
              ++index;
            }
          }
        }
        else if ((Object)renderer.sharedMaterial != (Object)null && renderer.sharedMaterial.renderQueue < 2400)
          this._buffer.DrawRenderer(renderer, this.ItemMaterial);
      }
    }
    ClickableBaseInternal.ClickType type = ClickableBaseInternal.HightlightedClickable.Type;
    this.ItemMaterial.color = ClickableBaseInternal.GetColor(type);
    // Both materials get the same color, so the outline matches the fill for this click type.
    this._edgeHighlightAlpha.color = this.ItemMaterial.color;
  }

  private void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    // Until Setup has created the edge material, this returns without blitting anything.
    if (!((Object)source != (Object)null) || !((Object)destination != (Object)null) || !((Object)this._edgeHighlightAlpha != (Object)null))
      return;
    Graphics.Blit((Texture)source, destination, this._edgeHighlightAlpha);
  }

  public void Start()
  {
    this.Setup();
    this.RegenerateBuffer();
    // The camera must be on this GameObject. Setup must run before RegenerateBuffer because the
    // rebuild uses the materials it creates.
    this.GetComponent<Camera>().AddCommandBuffer(CameraEvent.BeforeImageEffects, this._buffer);
  }

  public void LateUpdate() => this.RegenerateBuffer();
}
