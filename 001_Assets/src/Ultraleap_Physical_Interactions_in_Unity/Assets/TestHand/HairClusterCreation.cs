using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MIConvexHull;

[AddComponentMenu("")]
public class HairClusterBaseInternal : MonoBehaviour {
	public bool DrawDebug;
	public GameObject[] Emitters;
	public GameObject[] Clippers;
	public BoxCollider[] ClipBoxes;
	public Mesh SourceHead;
	internal Plane[] EmissionPlanes;
	internal Plane[] ClipPlanes;
	public float DensityDistance; 
	public float Gravity;
	public int Steps; 
	public float StepDistance; // how far each point is separated from each other 
	public float HairLength; 
	public float Rigidity;//is used as percentage and increases as the hair grows if set too high
	public float Flatness; // how flat is the hair pointing upwards
	public float FlatnessReduct = 0.5f;
	public int VolumeSmoothIteration;
	public float VolumeTrimWidth = 0.01f; // strand trimming extrusion percentage
	public float VolumeTrimGravity; // strand bottom level mesh size mod
	public float VolumeLateralForce; // what is the side way width of the trimmed strand
	public float InitialSpikiness; // the upwards force 
	public float InitialNormalStrength = 1f;// how much influence the inverse normals have to direct the upwards force/spikiness 
	public float TwistHair; // horizontal forces spinning the mesh
	public float HairWidth = 0.05f; // hair particle base width
	public float HairMinWidth = 0.05f; // hair particle width at the tip of the strand
	public bool VolumeMesh; // whether or not the mesh should include volume (pyramid cut)
	public bool CreateMesh; // whether or not a mesh should be created or only the strand points 
	public Mesh UpdatedMesh; // the generated mesh that gets saved (traced hair mesh)
	public Mesh StrandMesh; // not used
	public float DebugPoints;//total particle count

	public void Init(){
		if(Emitters!= null){
			if(Clippers!= null){
				EmissionPlanes = Emitters.Select(a=>new Plane(a.transform.up, a.transform.position)).ToArray();
				ClipPlanes = Clippers.Select(a=>new Plane(a.transform.forward, a.transform.position)).ToArray();
			}
		}
	}

	public void Update () {
		Init ();
		CreateStrands ();
	}

	/// <summary>
	/// Updates the hair mesh from the strand information
	/// </summary>
	/// <param name="strands">Strands.</param>
	public void UpdateMesh(List<HairStrand> strands){
		var verts = new List<Vector3>();
		var tris = new List<int>();
		var normals = new List<Vector3>();
		var uvs = new List<Vector2>();
		if(VolumeMesh) // creating the bottom pyramid trim using convex hull
		{
			var allVertices = new List<Vector3>();
			foreach (var strand in strands) {
				allVertices.AddRange(strand.Points);
			}

			var vertices = allVertices.Select(m=> new[] { (double)m.x, (double)m.y, (double)m.z }).ToArray();

			var result = MIConvexHull.ConvexHull.Create(vertices);

			foreach (var face in result.Faces)
			{
				if(face.Vertices.Length % 3 == 0)
				{
					foreach (var cell in face.Vertices)
					{
						var pos = new Vector3((float)cell.Position[0],(float)cell.Position[1],(float)cell.Position[2]);
						verts.Add(pos);
						tris.Add(verts.Count-1);
					}
				}
				else
				{
					Debug.LogWarning("Number of cells ! %= 3; N=" + face.Vertices.Length);
				}
			}

			// This is a very ineffective implementation, but makes the code below a lot simpler
			var pverts = verts.ToArray();//e.g Positions in vert format
			for (int iteration = 0; iteration < VolumeSmoothIteration; iteration++)
			{
				pverts = SmoothFilterBaseInternal.hcFilter(pverts, pverts, tris.ToArray(), 0.0f, 0.5f);
			}
			verts = pverts.ToList();
		}
		else
		{	// creating strand mesh from the formed hair particles
			foreach (var strand in strands) {
				for (var endpoint = 0; endpoint < strand.Points.Length-1; endpoint++) {
					var fraction = 1f / strand.Points.Length;
					var xfrac = fraction*endpoint;
					var yfrac = fraction*(endpoint+1);
				
					var posA = strand.Points [endpoint];
					var posB = strand.Points [endpoint+1];
				
					if( posA  == Vector3.zero)
					{ continue; } //is empty
					if( posB == Vector3.zero )
					{ continue; } //is empty
				
					var twisted = Vector3.Cross (posA, strand.Normal+ new Vector3(Mathf.Sin(xfrac), 0, Mathf.Cos(xfrac))*TwistHair).normalized * (HairWidth * Mathf.Lerp(1, (1-xfrac), HairMinWidth));
					var twisted2 = Vector3.Cross (posB, strand.Normal + new Vector3(Mathf.Sin(yfrac), 0, Mathf.Cos(yfrac))*TwistHair).normalized * (HairWidth * Mathf.Lerp(1, (1-yfrac),HairMinWidth));
				
					var vert = verts.Count;
					verts.Add(posA+twisted);
					verts.Add(posA-twisted);
					verts.Add(posB+twisted2);
					verts.Add(posB-twisted2);
				
					uvs.Add(new Vector2(0,1-xfrac));
					uvs.Add(new Vector2(1,1-xfrac));
					uvs.Add(new Vector2(0,1-yfrac));
					uvs.Add(new Vector2(1,1-yfrac));
					
					tris.Add(vert+0);
					tris.Add(vert+1);
					tris.Add(vert+2);
					
					tris.Add(vert+2);
					tris.Add(vert+1);
					tris.Add(vert+0);
					
					tris.Add(vert+1);
					tris.Add(vert+2);
					tris.Add(vert+3);
					
					tris.Add(vert+3);
					tris.Add(vert+2);
					tris.Add(vert+1);
				}
			}
		}
		//Build the mesh
		if (UpdatedMesh == null) {
			var go = new GameObject ();
			var mf = go.AddComponent<MeshFilter> ();
			var mr = go.AddComponent<MeshRenderer> ();
			UpdatedMesh = mf.mesh = new Mesh ();
		}
		UpdatedMesh.Clear ();
		UpdatedMesh.subMeshCount = 2;
		UpdatedMesh.vertices = verts.ToArray ();
		if (!VolumeMesh) {
			UpdatedMesh.normals = normals.ToArray ();
			UpdatedMesh.uv = uvs.ToArray ();
		} else {
			UpdatedMesh.normals = new Vector3[0];
			UpdatedMesh.uv = new Vector2[0];
		}
		UpdatedMesh.SetTriangles (tris.ToArray (), 0);
		App.ObjectSpawner.FillArray (UpdatedMesh, 0.001f);
		App.ObjectSpawner.SetupMesh (UpdatedMesh, false, true, 1f, 1f, 1f);
		UpdatedMesh.RecalculateNormals ();
		ExtrudeStrands (UpdatedMesh); //Some widening forces for the invert trim
	}

	/// <summary>
	/// Extrude the strands used for the upside down trimming.
	/// </summary>
	/// <param name="m">The mesh.</param>
	public void ExtrudeStrands(Mesh m){
		var tris = m.triangles.ToList();//1. Retrieve triangles from the mesh. We need to be able to modify it so it's list and copy of the data.
		var verts = m.vertices.ToList();// same for every
		var normals = m.normals.ToList();
		var uvs = m.uv.ToList();
		var newTris = new List<int>();
		var inds = tris.ToArray(); 
		for (int i = 0; i < inds.Length; i += 3) // 2. Loop through the triangles in groups of three (points to each triangle)
		{
			//Create an extruded trim to widen each individual strand
			ExtrudeIndividualStrand (verts[tris[i]], verts [tris [i + 1]], normals [tris [i + 0]], normals [tris [i + 1]],newTris,verts,uvs,normals);
			ExtrudeIndividualStrand (verts[tris[i]], verts [tris [i + 2]], normals [tris [i + 0]], normals [tris [i + 2]],newTris,verts,uvs,normals);
			ExtrudeIndividualStrand (verts[tris[i+1]], verts [tris [i + 2]], normals [tris [i + 1]], normals [tris [i + 2]],newTris,verts,uvs,normals);
		}

		m.vertices = verts.ToArray();// assign the new mesh data
		m.normals = normals.ToArray();
		m.uv = uvs.ToArray();
		m.subMeshCount = 2; //more than one submesh
		m.SetTriangles (newTris.ToArray(), 1);
		m.RecalculateBounds ();
		m.RecalculateNormals ();
	}

	/// <summary>
	/// Sets the triangle pattern for widening each strand extrusion
	/// </summary>
	/// <param name="vertA">Vertex a.</param>
	/// <param name="vertB">Vertex b.</param>
	/// <param name="normA">Norm a.</param>
	/// <param name="normB">Norm b.</param>
	/// <param name="tris">New tris.</param>
	/// <param name="verts">Verts.</param>
	/// <param name="uvs">Uvs.</param>
	/// <param name="normals">Normals.</param>
	public void ExtrudeIndividualStrand(Vector3 vertA, Vector3 vertB, Vector3 normA,Vector3 normB,List<int> tris, List<Vector3> verts,List<Vector2> uvs,List<Vector3> normals)
	{
		var posA = vertA;
		var posB = vertB;
		var dirA = normA * VolumeTrimWidth + new Vector3(0, -VolumeTrimGravity, 0) + new Vector3 (normA.x * VolumeLateralForce, 0, normA.z * VolumeLateralForce); 
		var dirB = normB * VolumeTrimWidth + new Vector3(0, -VolumeTrimGravity, 0) + new Vector3 (normB.x * VolumeLateralForce, 0, normB.z * VolumeLateralForce);
		
		var vert = verts.Count;
		verts.Add(posA);
		verts.Add(posA+dirB);
		verts.Add(posB);
		verts.Add(posB+dirA);
		
		uvs.Add(new Vector2(0,1));
		uvs.Add(new Vector2(1,1));
		uvs.Add(new Vector2(0,0));
		uvs.Add(new Vector2(1,0));
		
		normals.Add(Vector3.Cross(normA, Vector3.left));
		normals.Add(Vector3.Cross(normA, Vector3.left));
		normals.Add(Vector3.Cross(normB, Vector3.left));
		normals.Add(Vector3.Cross(normB, Vector3.left));
		
		//sets triangle faces
		tris.Add(vert+0);
		tris.Add(vert+1);
		tris.Add(vert+2);
		
		tris.Add(vert+2);
		tris.Add(vert+1);
		tris.Add(vert+0);

		tris.Add(vert+1);
		tris.Add(vert+2);
		tris.Add(vert+3);

		tris.Add(vert+3);
		tris.Add(vert+2);
		tris.Add(vert+1);
	}
	
	/// <summary>
	/// Creates the strands geometry using a boids flocking inspired simulation.
	/// </summary>
	public void CreateStrands()  // where all the strand points are placed
	{
		if (DensityDistance <= 0) {
			return;
		}

		if (StepDistance <= 0) {
			return;
		}
		DebugPoints = 0;
		var vertices = SourceHead.vertices;
		var normals = SourceHead.normals;
	
		var strands = new List<HairStrand> ();
		foreach (var plane in EmissionPlanes) {
		for (var i = 0; i < vertices.Length; i++)
		{
						var position = vertices [i];//the source head vertex this strand will extend from
						var normal = normals [i]; //used to control direction
						var dot = Vector3.Dot (normal, Vector3.up); //used to influence with how much flatness/spiked look the hair will have
						normal = Vector3.Lerp (normal, new Vector3 (normal.x, normal.y - FlatnessReduct, normal.z), dot * Flatness);
				
						var inObject = false; //outside or no clipping boxes for strand head position
						foreach (var box in ClipBoxes) {
								if (box.GetComponent<Collider> ().bounds.Contains (position))
								{
										inObject = true;
										break;
								}
						}
						if (inObject)
						{ continue; }
				
				
						if (plane.GetSide (position)) // is in one of the allowed area
						{
								if (strands.Any (m => Vector3.Distance (m.Anchor, position) < DensityDistance))
								{ continue; } //is the strand already has a sufficient density area
				
								var strand = new HairStrand ();//create a new strand piece
								strand.Anchor = position;
								strand.Normal = normal;
					
					
								//simulate the hair! 
								var points = new List<Vector3> ();
								var currentLength = 0f;
								var position2 = position;
						
								var normal2 = normal * InitialNormalStrength + new Vector3 (0, InitialSpikiness, 0); // spike up till gravity takes effect and pulls the particle down
								var maxsteps = 999; //used to break out of the loop
								points.Add (position2);
								while (currentLength < HairLength) { // the simulation steps of the hair particle
										if (maxsteps-- < 0) throw new Exception ("Too many hair particles");
							
										normal2 += new Vector3 (0, -Gravity, 0); // gravity force
							
										var projected = position2 + normal2 * StepDistance; // vector calculation where the next point will be for the strand
							
										var clipped = false;
										foreach (var plane2 in ClipPlanes) {
												if (plane2.GetSide (projected))// check if we aren't inside the clipping planes
												{
														clipped = true;
														break;
												}
										}
										if (!clipped) {
												foreach (var box in ClipBoxes) {
														if (box.GetComponent<Collider> ().bounds.Contains (projected))// or inside the clipping boxes
														{
																clipped = true;
																break;
														}
												}
										}
							
										if (clipped) {
												break; // break out of loop 
										}
							
										currentLength += StepDistance;
										position2 = projected;
										points.Add (position2);
										DebugPoints++;
										if(DebugPoints >= 10000) //too many particles, make it stop
												{ return; } 
								}
								strand.Points = points.ToArray ();
								strands.Add (strand); // add is finished processing and is inbounds of clip boxes
						}
					}
		}

		foreach (var strand in strands) { // applying rigidity and boid-like updating 
			var targetPoints = strand.Points;
			var headMostPoint = targetPoints.Last ();
			var anchorPoint = strand.Anchor;

			for(int i = 0; i < targetPoints.Length;i++)
			{
				targetPoints[i] = Vector3.Lerp(targetPoints[i],anchorPoint + (headMostPoint- anchorPoint).normalized * StepDistance * i,Rigidity);
			}

			if (DrawDebug)
				strand.DrawDebug ();
		}

		if (CreateMesh)
			UpdateMesh (strands);
	}
}


[AddComponentMenu("")]
public class HairParticleConverterBaseInternal : MonoBehaviour {
	public ParticleEmitter Emitter;
	public float SimulationSpeed = 100f;	

	public void FixedUpdate () {
	}
}

/// <summary>
/// Used to deform and create hair strands.
/// </summary>
public class HairStrand {
	public Vector3 Anchor;
	public Vector3 Normal;
	public Vector3[] Points;
	
	
	/// <summary>
	/// Draws a simple debug ray 
	/// </summary>
	public void DrawDebug(){
		for(var i = 0; i < Points.Length-1; i++){
			Debug.DrawLine (Points[i], Points[i+1], Color.yellow);
		}
	}
}

[Serializable]
public struct MeshLookupResult {
	public int Triangle;
	public Vector3 Barycentric;
	public Vector3 ClosestPoint;
	
	/// <summary>
	/// Inside the radius of the triangle
	/// </summary>
	/// <returns><c>true</c>, if triangle radius was insided, <c>false</c> otherwise.</returns>
	/// <param name="value">Value.</param>
	/// <param name="originalVerts">Original verts.</param>
	public bool InsideTriangleRadius(Vector3 value, Vector3[] originalVerts)
	{
		var max = Mathf.Max(
			Vector3Utils.SqrDistance(originalVerts[Triangle], originalVerts[Triangle+1]),
			Vector3Utils.SqrDistance(originalVerts[Triangle+1], originalVerts[Triangle+2]),
			Vector3Utils.SqrDistance(originalVerts[Triangle], originalVerts[Triangle+2]));
		return Vector3Utils.SqrDistance (value, ClosestPoint) < max;
	}
}
