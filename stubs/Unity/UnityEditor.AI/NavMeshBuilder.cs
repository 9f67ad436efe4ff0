// Part of the Unity engine stand-in (editor side).
namespace UnityEditor.AI
{
	public sealed class NavMeshBuilder
	{
		public static void BuildNavMesh() { UnityEngine.Debug.Log("[stand-in] NavMeshBuilder.BuildNavMesh: no nav mesh is built."); }
	}
}
