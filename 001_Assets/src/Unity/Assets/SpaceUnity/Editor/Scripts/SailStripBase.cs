/*
 * Builds a hanging sail mesh from a ring of anchor transforms and puts it on this object's
 * MeshFilter. Update redraws once after Start, after NeedUpdate is raised, and on every frame
 * while AlwaysUpdate is set. Draw triangulates the anchors in the XZ plane and subdivides the
 * result. It then lowers the inner vertices, stores that sag in the vertex colour and adds back
 * faces.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("")]
public class SailStripBaseInternal : MonoBehaviour
{
	public int Resolution;
	public float Curvature = 2;
	
	public Transform[] Points;
	public float Gravity;
	
	
	public bool NeedUpdate;
	public bool AlwaysUpdate;
	
	private Mesh generatedMesh;
	
	public void Start()
	{
		NeedUpdate = true;
	}
	
	public void Update()
	{
		if(NeedUpdate || AlwaysUpdate)
		{
			NeedUpdate = false;
			Draw();
		}
	}
	
	public void Draw()
	{
		// Vertices are relative to this transform, but the UVs and the triangulation use world (z,
		// x) coordinates.
		var bottomverts = Points.Select(a => a.transform.position - transform.position).ToArray();
		var bottomuvs = Points.Select(a => new Vector2(a.transform.position.z, a.transform.position.x)).ToArray();
		var triangulator = new Triangulator(bottomuvs);
		
		var minx = bottomuvs.Min(a => a.x);
		var miny = bottomuvs.Min(a => a.y);
		var maxx = bottomuvs.Max(a => a.x);
		var maxy = bottomuvs.Max(a => a.y);
		
		var mesh = new Mesh();
		mesh.vertices = bottomverts;
		mesh.uv = bottomuvs.Select(a => a).ToArray();
		mesh.triangles = triangulator.Triangulate();
		
		var resolutions = new []{ 2, 3, 4, 6, 8, 9, 12, 16, 18, 24, 27, 32, 36, 48, 64, };
		// Resolution indexes the table and out-of-range values are clamped, so 20 picks 64 and -1
		// picks 2.
		Resolution = Mathf.Clamp(Resolution, 0, resolutions.Length - 1);
		MeshHelper.Subdivide(mesh, resolutions[Resolution]);
		
		var bottomverts1 = mesh.vertices;
		var center = bottomverts1.Aggregate(Vector3.zero, (a,b) => a + b) / bottomverts1.Length;
		
		Color[] colors = new Color[bottomverts1.Length];
		for(var i=0; i<bottomverts1.Length; i++)
		{
			// find pos along axis
			var weightings = Points.Select(a => Vector3Utils.Distance(a.position - transform.position, bottomverts1[i])).ToArray();
			var totalweighting = weightings.Sum();
			var axispos = 0f;
			for(var j=0; j<Points.Length; j++)
			{
				var sailpos = Points[j].transform.position - transform.position;
				axispos += weightings[j] / totalweighting * Vector3Utils.Distance(sailpos, bottomverts1[i]);
			}
			
			var centerdistance = 1 / Vector3Utils.Distance(center, bottomverts1[i]);
			var verticalinfluence = Mathf.Pow(axispos, Curvature);
			// A vertex that sits on an anchor point keeps its height, so the sail stays pinned at
			// its corners.
			if(!Points.Any(a => bottomverts1[i] == a.position - transform.position))
			{
				bottomverts1[i] -= new Vector3(0, verticalinfluence * Gravity, 0);
			}
			
			// The red channel carries the sag scaled down by 20.
			colors[i] = new Color(verticalinfluence / 20f, 0, 0, 0);
		}
		
		mesh.vertices = bottomverts1;
		mesh.colors = colors;
		mesh.RecalculateNormals();
		
		MeshHelper.AddBackfaces(mesh);
		
		// The previous generated mesh is destroyed before it is replaced, so repeated redraws
		// don't pile up meshes.
		if(generatedMesh != null)
		{
			Destroy(generatedMesh);
		}
		generatedMesh = mesh;
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
}
