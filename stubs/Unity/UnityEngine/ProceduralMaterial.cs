// Part of the Unity engine stand-in (Substance materials: values held, nothing is rendered).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ProceduralLoadingBehavior { DoNothing = 0, DoNothingAndCache = 5 }

	public sealed class ProceduralMaterial : Material
	{
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public ProceduralMaterial() : base((Shader)null) { }

		public ProceduralLoadingBehavior loadingBehavior { get; set; }
		/// <summary>
		/// Fixed at false here; Unity reports true while textures are being generated.
		/// </summary>
		public bool isProcessing { get { return false; } }
		public bool HasProceduralProperty(string inputName) { return vectors.ContainsKey(inputName); }
		public Vector4 GetProceduralVector(string inputName) { return vectors.TryGetValue(inputName, out var v) ? v : default(Vector4); }
		public void SetProceduralVector(string inputName, Vector4 inputVector) { vectors[inputName] = inputVector; }
		public void RebuildTextures() { }
		public void FreezeAndReleaseSourceData() { }
	}
}
