/*
 * Editor mesh edits that rebuild a mesh's vertex and triangle arrays in place. Subdivide replaces
 * each triangle with a barycentric grid and shares grid points between triangles through a lookup
 * keyed on corners and weights. AddBackfaces appends a mirrored copy of every vertex and triangle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MeshHelper
{
	// Splits every triangle into level x level triangles; points on shared edges are shared.
	public static void Subdivide(Mesh mesh, int level)
	{
		if(level < 2) return;
		var verts = mesh.vertices;
		var uvs = mesh.uv;
		var tris = mesh.triangles;
		var newVerts = new List<Vector3>();
		var newUvs = new List<Vector2>();
		var newTris = new List<int>();
		var lookup = new Dictionary<string, int>();
		for(var t=0; t<tris.Length; t+=3)
		{
			var c = new[]{ tris[t], tris[t+1], tris[t+2] };
			var grid = new int[level+1, level+1];
			for(var i=0; i<=level; i++)
			{
				for(var j=0; j<=level-i; j++)
				{
					var w = new[]{ level-i-j, i, j };
					// The key lists the corners with nonzero weight as index:weight, sorted, so
					// both triangles on a shared edge produce the same key for its points; at
					// level 2 the midpoint of corners 4 and 7 is 4:1;7:1.
					var key = string.Join(";", Enumerable.Range(0, 3).Where(k => w[k] > 0).Select(k => c[k] + ":" + w[k]).OrderBy(s => s));
					int index;
					if(!lookup.TryGetValue(key, out index))
					{
						index = newVerts.Count;
						lookup[key] = index;
						newVerts.Add((verts[c[0]] * w[0] + verts[c[1]] * w[1] + verts[c[2]] * w[2]) / level);
						if(uvs.Length == verts.Length) newUvs.Add((uvs[c[0]] * w[0] + uvs[c[1]] * w[1] + uvs[c[2]] * w[2]) / level);
					}
					grid[i, j] = index;
				}
			}
			for(var i=0; i<level; i++)
			{
				for(var j=0; j<level-i; j++)
				{
					newTris.AddRange(new[]{ grid[i, j], grid[i+1, j], grid[i, j+1] });
					// Row i has level-i upward triangles and one fewer downward, so each source
					// triangle becomes level*level triangles; level 2 gives 4.
					if(j < level-i-1) newTris.AddRange(new[]{ grid[i+1, j], grid[i+1, j+1], grid[i, j+1] });
				}
			}
		}
		// The triangles are cleared first so that assigning a different vertex array never leaves
		// indices pointing past its end.
		mesh.triangles = new int[0];
		mesh.vertices = newVerts.ToArray();
		if(newUvs.Count == newVerts.Count) mesh.uv = newUvs.ToArray();
		mesh.triangles = newTris.ToArray();
	}

	// Doubles the vertices with flipped normals and adds every triangle again with reversed winding.
	public static void AddBackfaces(Mesh mesh)
	{
		var verts = mesh.vertices;
		var count = verts.Length;
		var tris = mesh.triangles;
		var normals = mesh.normals;
		var uvs = mesh.uv;
		var colors = mesh.colors;
		mesh.vertices = verts.Concat(verts).ToArray();
		if(normals.Length == count) mesh.normals = normals.Concat(normals.Select(n => -n)).ToArray();
		if(uvs.Length == count) mesh.uv = uvs.Concat(uvs).ToArray();
		if(colors.Length == count) mesh.colors = colors.Concat(colors).ToArray();
		var back = new int[tris.Length];
		for(var t=0; t<tris.Length; t+=3)
		{
			back[t] = tris[t] + count;
			// Swapping the last two indices reverses the winding so the copy faces the other way;
			// adding count points the indices at the duplicated vertices.
			back[t+1] = tris[t+2] + count;
			back[t+2] = tris[t+1] + count;
		}
		mesh.triangles = tris.Concat(back).ToArray();
	}
}
