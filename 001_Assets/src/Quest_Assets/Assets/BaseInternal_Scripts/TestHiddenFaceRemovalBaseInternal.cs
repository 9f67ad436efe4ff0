/*
 * Gathers the shared meshes of up to three optional skinned layers into a packed array and passes
 * it to MeshSetProcessor.RemoveHiddenFaces. It then writes each array entry back to its layer in
 * the same order.
 */
using UnityEngine;

[AddComponentMenu("")]
public class TestHiddenFaceRemovalBaseInternal : MonoBehaviour {
	public SkinnedMeshRenderer Layer0;
	public SkinnedMeshRenderer Layer1;
	public SkinnedMeshRenderer Layer2;

	public void Start(){
		// Sized to the non-null layers, so with only Layer1 null the length is 2, Layer0 at 0 and
		// Layer2 at 1.
		Mesh[] meshes = new Mesh[(Layer0!= null?1:0)+(Layer1!= null?1:0)+(Layer2!= null?1:0)];	
		int index = 0;
		if(Layer0 != null)
		meshes [index++] = Layer0.sharedMesh;
		if(Layer1 != null)
		meshes [index++] = Layer1.sharedMesh;
		if(Layer2 != null)
		meshes [index++] = Layer2.sharedMesh;
		App.MeshSetProcessor.RemoveHiddenFaces(meshes);
		index = 0;
		if(Layer0 != null)
		Layer0.sharedMesh = meshes [index++];
		if(Layer1 != null)
		Layer1.sharedMesh = meshes [index++];
		if(Layer2 != null)
		Layer2.sharedMesh = meshes [index++];
	}
}
