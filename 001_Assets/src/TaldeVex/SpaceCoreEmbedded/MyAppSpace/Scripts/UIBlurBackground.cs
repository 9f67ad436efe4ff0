/*
 * Blurs the camera image into a persistent downsampled texture published to shaders as _UIBlurTex,
 * leaving the camera's own output unchanged. OnRenderImage downsamples with pass 0, then runs
 * BlurIterations rounds of vertical and horizontal passes through pooled temporary textures, and
 * copies the result into _blurTex. CheckResources creates the material lazily and reports shader
 * support; the component disables itself in OnEnable when that check fails.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(Camera)), AddComponentMenu("")]
public class UIBlurBackground : MonoBehaviour
{
    public enum BlurType
    {
        StandardGauss = 0,
        SgxGauss = 1,
    }
    
    public BlurType BlurMode = BlurType.StandardGauss;

    [Range(0, 2)]
    public int Downsample = 1;
    
    [Range(0, 10)]
    public float BlurSize = 3;
    
    [Range(1, 4)]
    public int BlurIterations = 2;

    public Shader BlurShader;
    Material BlurMaterial;

    RenderTexture _blurTex;

    public bool CheckResources()
    {
        if (BlurMaterial == null)
        {
            BlurMaterial = new Material(BlurShader);
        }

        return BlurMaterial.shader.isSupported;
    }

    public void OnDisable()
    {
        if (BlurMaterial)
        {
            // DestroyImmediate is used because the component also runs in edit mode. The destroyed
            // material compares equal to null, so CheckResources builds a fresh one on the next
            // enable.
            DestroyImmediate(BlurMaterial);
        }

        if (_blurTex != null)
        {
            _blurTex.Release();
            DestroyImmediate(_blurTex);
        }
    }

    public void OnEnable()
    {
        if (!CheckResources())
        {
            enabled = false;
            return;
        }
    }

    private void OnSetRT()
    {
        Shader.SetGlobalTexture("_UIBlurTex", _blurTex);    
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }
        
        // widthMod is 1 / 2^Downsample. Downsample 1 gives 0.5, so BlurSize 3 sets _Parameter to
        // (1.5, -1.5), and a 1920x1080 source gives a 960x540 target.
        float widthMod = 1.0f / (1.0f * (1 << Downsample));
        BlurMaterial.SetVector("_Parameter", new Vector4(BlurSize * widthMod, -BlurSize * widthMod, 0.0f, 0.0f));
        
        source.filterMode = FilterMode.Bilinear;

        var halfResColor = (source.width >> Downsample);
        var halfResColorHeight = (source.height >> Downsample);

        if (_blurTex != null)
        {
            if (_blurTex.width != halfResColor || _blurTex.height != halfResColorHeight)
            {
                _blurTex.Release();
                DestroyImmediate(_blurTex);
                _blurTex = null;
            }
        }

        // Each new _blurTex is published again through OnSetRT, so the global name points at the
        // current texture.
        if (_blurTex == null)
        {
            _blurTex = new RenderTexture(halfResColor, halfResColorHeight, 0, source.format);
            _blurTex.filterMode = FilterMode.Bilinear;
            OnSetRT();
        }
        
        RenderTexture rtW = RenderTexture.GetTemporary(halfResColor, halfResColorHeight, 0, source.format);
        Graphics.Blit(source, rtW, BlurMaterial, 0);
        // SgxGauss shifts the blur passes from 1 and 2 to 3 and 4.
        var passOffs = BlurMode == BlurType.StandardGauss ? 0 : 2;

        for (int i = 0; i < BlurIterations; i++)
        {
            float iterationOffs = (i * 1.0f);
            // The spread grows by one per iteration: with widthMod 0.5 and BlurSize 3, iteration 0
            // uses 1.5 and iteration 1 uses 2.5.
            BlurMaterial.SetVector("_Parameter", new Vector4(BlurSize * widthMod + iterationOffs, -BlurSize * widthMod - iterationOffs, 0.0f, 0.0f));

            // vertical blur

            RenderTexture rtH = RenderTexture.GetTemporary(halfResColor, halfResColorHeight, 0, source.format);
            rtH.filterMode = FilterMode.Bilinear;
            Graphics.Blit(rtW, rtH, BlurMaterial, 1 + passOffs);
            // Each pass's input is returned to the pool once it has been read, so only rtW is held
            // between passes, and it is released after the final copy.
            RenderTexture.ReleaseTemporary(rtW);
            rtW = rtH;

            // horizontal blur
            rtH = RenderTexture.GetTemporary(halfResColor, halfResColorHeight, 0, source.format);
            rtH.filterMode = FilterMode.Bilinear;
            Graphics.Blit(rtW, rtH, BlurMaterial, 2 + passOffs);
            RenderTexture.ReleaseTemporary(rtW);
            rtW = rtH;
        }
        
        Graphics.Blit(rtW, _blurTex);
        RenderTexture.ReleaseTemporary(rtW);
        Graphics.Blit(source, destination);
    }
}
