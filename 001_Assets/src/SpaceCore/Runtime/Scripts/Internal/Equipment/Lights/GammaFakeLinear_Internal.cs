/*
 * Image effect that blits each rendered frame through a material made from the
 * Hidden/GammaToLinear shader. It passes GammaPower, GammaSubtract and GammaDesat to the shader as
 * _gamma, _sub and _desat.
 */
using UnityEngine;

[AddComponentMenu("")]
public partial class GammaFakeLinearBaseInternal : MonoBehaviour
{
    public Material GammaMaterial;
    public float GammaPower = 1.51f;
    public float GammaSubtract = .17f;
    public float GammaDesat = .01f;

    public GammaFakeLinearBaseInternal()
        : base()
    { }

    public void Awake()
    {
        if (GammaMaterial == null)
        {
            GammaMaterial = new Material(Shader.Find("Hidden/GammaToLinear"));
        }

        // The component stays enabled only when the desired colour space is Linear and the active
        // one is Gamma.
        if (QualitySettings.desiredColorSpace != ColorSpace.Linear || QualitySettings.activeColorSpace != ColorSpace.Gamma)
        {
            enabled = false;
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (GammaMaterial == null)
        {
            GammaMaterial = new Material(Shader.Find("Hidden/GammaToLinear"));
        }

        GammaMaterial.SetFloat("_gamma", GammaPower);
        GammaMaterial.SetFloat("_sub", GammaSubtract);
        GammaMaterial.SetFloat("_desat", GammaDesat);

        Graphics.Blit(src, dest, GammaMaterial);
    }
}
