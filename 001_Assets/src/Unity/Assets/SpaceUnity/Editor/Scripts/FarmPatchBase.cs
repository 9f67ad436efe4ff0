/*
 * Holds a height grid for a field of terrain patches and can turn that grid into a triangle mesh.
 * Awake subscribes to network messages, and Start then allocates Heights at (PatchW*PatchesX) by
 * (PatchH*PatchesZ) samples. Received messages are passed on to the base handler. GenerateMesh
 * reads Heights, so it can only run after Start.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
public class FarmPatchBaseInternal : BaseScript
{
	//define the height the patch will start at
	internal float[,] Heights;
	
	//define the area the patch may be edited
	public float MinLower;
	public float MaxRaise;
	
	//define resolution of patch, each patch is (PatchW x PatchH) squares
	public int PatchW = 8;
	public int PatchH = 8;
	
	//define number of patches, in our case 5x5 patches
	public int PatchesX = 5;
	public int PatchesZ = 5;

	internal byte[][][] PatchData;
	
	public void Awake()
	{
		SubscribeToNetworkMessages();
	}
	
	public void Start()
	{
		// With the defaults of 8x8 squares and 5x5 patches, this is a 40 by 40 grid and every
		// sample starts at zero.
		Heights = new float[PatchW * PatchesX, PatchH * PatchesZ];
	}
	
	public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
	{
		var check = messagename == "FarmPatchUpdate";
	
		base.OnRecieveMessage(messagename, message);
	}
	
	private void Update()
	{
	}
	
	private Mesh GenerateMesh()
	{
		var mesh = new Mesh();
		
		int meshSimpLinesPerBlock = PatchW;
		int meshSimpColumnsPerBlock = PatchH;
		
		Vector3 meshScale = Vector3.one;
		int tris;
		int lodIndex = (int)Mathf.Pow(2, 0);
		
		// Spreads one unit across PatchW-1 intervals, so with PatchW = 8 and lodIndex 1 each step
		// is 1/7; a PatchW or PatchH of 1 divides by zero.
		meshScale = new Vector3(meshScale.x / (meshSimpLinesPerBlock - 1) * lodIndex, meshScale.y, meshScale.z / (meshSimpColumnsPerBlock - 1) * lodIndex);
		
		Vector2 uvScale = new Vector2(1f / (meshSimpLinesPerBlock - 1), 1f / (meshSimpColumnsPerBlock - 1));
		
		float[,] heightMap = Heights;
		
		// lodIndex is 2^0 = 1, so these counts stay the same: 8 stays (8-1)/1+1 = 8.
		meshSimpLinesPerBlock = (meshSimpLinesPerBlock - 1) / lodIndex + 1;
		meshSimpColumnsPerBlock = (meshSimpColumnsPerBlock - 1) / lodIndex + 1;

		// generate the actual mesh
		Vector3[] vertices = new Vector3[meshSimpLinesPerBlock * meshSimpColumnsPerBlock];
		Vector2[] uvs = new Vector2[meshSimpLinesPerBlock * meshSimpColumnsPerBlock];
		int[] triangles = new int[(meshSimpLinesPerBlock - 1) * (meshSimpColumnsPerBlock - 1) * 6];
		
		for (int y = 0; y < meshSimpColumnsPerBlock; y++)
		{
			for (int x = 0; x < meshSimpLinesPerBlock; x++)
			{
				// Grid x maps to world z and grid y to negative world x, with the height taken
				// from Heights; only the first PatchW by PatchH samples are read.
				vertices[y * meshSimpLinesPerBlock + x] = Vector3.Scale(meshScale, new Vector3(-y, heightMap[x * lodIndex, y * lodIndex], x));
				uvs[y * meshSimpLinesPerBlock + x] = Vector2.Scale(new Vector2(x * lodIndex, y * lodIndex), uvScale);
			}
		}
		
		tris = 0;
		for (int y = 0; y < meshSimpColumnsPerBlock - 1; y++)
		{
			for (int x = 0; x < meshSimpLinesPerBlock - 1; x++)
			{
				// Each cell gives two triangles that share the edge between (y+1,x) and (y,x+1);
				// 8x8 vertices give 7*7*6 = 294 indices.
				triangles[tris++] = (y * meshSimpLinesPerBlock) + x;
				triangles[tris++] = ((y + 1) * meshSimpLinesPerBlock) + x;
				triangles[tris++] = (y * meshSimpLinesPerBlock) + x + 1;
				
				triangles[tris++] = ((y + 1) * meshSimpLinesPerBlock) + x;
				triangles[tris++] = ((y + 1) * meshSimpLinesPerBlock) + x + 1;
				triangles[tris++] = (y * meshSimpLinesPerBlock) + x + 1;
			}
		}
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		
		return mesh;
	}
}
