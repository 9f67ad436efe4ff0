/*
 * After its camera renders, draws one full-screen quad with a material built from the
 * "Hidden/Clear Alpha" shader, passing Alpha to it as _Alpha.
 */
using UnityEngine;

[AddComponentMenu("")]
public class RemoveAlphaCameraBaseInternal : MonoBehaviour
{
    private Material _mat;
    public float Alpha = 1;

    public void Start()
    {
        // OnPostRender uses _mat, so this has to run before the first render.
        _mat = new Material(Shader.Find("Hidden/Clear Alpha"));
    }

    public void OnPostRender()
    {
        GL.PushMatrix();
        // LoadOrtho maps 0..1 onto the screen, so the quad from (0,0) to (1,1) covers the whole
        // view.
        GL.LoadOrtho();

        _mat.SetFloat("_Alpha", Alpha);
        _mat.SetPass(0);

        GL.Begin(GL.QUADS);
        GL.Vertex3(0f, 0f, 0.1f);
        GL.Vertex3(1f, 0f, 0.1f);
        GL.Vertex3(1f, 1f, 0.1f);
        GL.Vertex3(0f, 1f, 0.1f);
        GL.End();
        GL.PopMatrix();
    }
}
