/*
 * Each frame, copies the Source render texture into R, G and B through one material created on
 * first Update, setting its channel index to 0, 1 and 2 before each blit.
 */
using UnityEngine;

public class ProjectorSplitterBaseInternal : MonoBehaviour
{
    public RenderTexture Source;
    public RenderTexture R;
    public RenderTexture G;
    public RenderTexture B;
    private Material _splitterMat;

    public void Update()
    {
        if (_splitterMat == null)
        {
            _splitterMat = new Material(Shader.Find("Unlit/SplitRGB"));
        }

        _splitterMat.SetInt("_Channel", 0);
        Graphics.Blit(Source, R, _splitterMat);
        _splitterMat.SetInt("_Channel", 1);
        Graphics.Blit(Source, G, _splitterMat);
        _splitterMat.SetInt("_Channel", 2);
        Graphics.Blit(Source, B, _splitterMat);
    }
}
