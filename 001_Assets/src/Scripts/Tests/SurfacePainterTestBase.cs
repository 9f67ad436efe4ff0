/*
 * Lets a held mouse button paint decals onto a mesh in the scene for testing. On the first Update
 * it copies the renderer's main texture into a readable Texture2D and puts that copy on the
 * material, so painting has a CPU-side canvas. Then, while the left button is held, each frame
 * raycasts from the main camera, draws debug lines for the hit normal and brush extent, and passes
 * the hit to the decal mesh builder. The returned mesh is shown on DebugFilter when one is set.
 */
using UnityEngine;

[AddComponentMenu("")]
public class SurfacePainterTestBaseInternal : MonoBehaviour
{
    #region Fields

    // Textures
    public Texture2D Brush;

    public Texture2D Canvas;

    // Inspector (we don't want this to implement the base structure so we recreate here)
    public MeshRenderer Skin;

    public MeshFilter DebugFilter;
    public float Depth;
    public float DepthFade;

    public float Size;

    public float DotPower;

    public Vector3 Up;

    // Internal vars
    private bool _setup;
    #endregion

    #region Unity Methods

    // Use this for initialization
    public void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        // The canvas copy runs once, because Canvas must exist before any paint call uses it.
        if (!_setup)
        {
            Texture source = Skin.material.mainTexture;
            // The active render target is saved here and restored after the read, so the copy
            // leaves the rest of the frame's rendering target as it was.
            RenderTexture prev = RenderTexture.active;

            RenderTexture tmp = new RenderTexture(source.width, source.height, 16, RenderTextureFormat.ARGB32);

            RenderTexture.active = tmp;
            GL.PushMatrix();
            // A pixel matrix with top 0 and bottom equal to the height lets DrawTexture's rect be
            // given in pixels and fill the whole temporary target.
            GL.LoadPixelMatrix(0, source.width, source.height, 0);
           
            Canvas = new Texture2D(source.width, source.height, TextureFormat.RGB24, true, false);
            Graphics.DrawTexture(new Rect(0, 0, source.width, source.height), source);
            GL.PopMatrix();

            // ReadPixels reads from RenderTexture.active, so it must run while tmp is still
            // active; Apply then uploads the read pixels.
            Canvas.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0, true);
            Canvas.Apply();

            RenderTexture.active = prev;
            // Skin.material returns this renderer's own material instance, so only this renderer
            // shows the canvas.
            Skin.material.mainTexture = Canvas; 
            _setup = true;
        }

        if (Input.GetMouseButton(0))
        {
            RaycastHit hit;
            if (Physics.Raycast(CameraManager.MainCamera.ScreenPointToRay(Input.mousePosition), out hit))
            {

                Vector3 Normal = hit.normal;
                Vector3 pos = hit.point;

                MeshFilter filter = hit.transform.GetComponent<MeshFilter>();
                if (filter != null)
                {
                    Debug.Log("Painting from " + pos + " at " + Normal);
                    Debug.DrawLine(pos, pos + Normal * Depth, Color.cyan, 5f);

                    // The right and up axes of this rotation lie perpendicular to the normal, so
                    // the yellow lines mark Size in each direction across the brush plane.
                    Quaternion rot = Quaternion.LookRotation(Normal);
                    Vector3 right = Vector3.zero;

                    float dist = Size;
                    right = rot * Vector3.right;

                    Debug.DrawLine(pos, pos + right * Size, Color.yellow, 5f);
                    Debug.DrawLine(pos, pos - right * Size, Color.yellow, 5f);

                    right = rot * Vector3.up;

                    Debug.DrawLine(pos, pos + right * Size, Color.yellow, 5f);
                    Debug.DrawLine(pos, pos - right * Size, Color.yellow, 5f);

                    Mesh Result = App.PaintMeshBuilder.BuildDecalMesh(Brush, pos, Normal, Size, true, Depth, DepthFade, DotPower, filter.sharedMesh, Canvas, Up, hit.transform);

                    if (DebugFilter != null)
                    {
                        DebugFilter.sharedMesh = Result;
                    }
                }
            }
        }
    }

    #endregion
}
