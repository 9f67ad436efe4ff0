// Part of the Unity engine stand-in: UnityEngine.Rendering enums and the command buffer (recorded, never executed).
namespace UnityEngine.Rendering {
	/// <summary>
	/// Unity rendering enums, a render-target id, spherical-harmonic coefficients and a command
	/// buffer.
	/// </summary>
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
	public enum DefaultReflectionMode { Skybox = 0, Custom = 1 }
	public enum GraphicsTier { Tier1 = 0, Tier2 = 1, Tier3 = 2 }
	public enum GraphicsDeviceType { Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21 }
	public enum CopyTextureSupport { None = 0, Basic = 1, Copy3D = 2, DifferentTypes = 4, TextureToRT = 8, RTToTexture = 16 }
	public enum CameraEvent { BeforeDepthTexture = 0, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything }
	public enum BuiltinRenderTextureType { CameraTarget = 2, CurrentActive = 1 }

	public struct RenderTargetIdentifier {
		public BuiltinRenderTextureType type;
		public Texture texture;
		public RenderTargetIdentifier(BuiltinRenderTextureType type) { this.type = type; texture = null; }
		public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
		public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier { texture = tex }; }
	}

	public unsafe struct SphericalHarmonicsL2 {
		fixed float c[27];
		public float this[int rgb, int coefficient] {
			get { if ((uint)rgb > 2 || (uint)coefficient > 8) throw new System.IndexOutOfRangeException(); return c[rgb * 9 + coefficient]; }
			set { if ((uint)rgb > 2 || (uint)coefficient > 8) throw new System.IndexOutOfRangeException(); c[rgb * 9 + coefficient] = value; }
		}
	}

	/// <summary>
	/// Each method has an empty body, so unlike Unity nothing is queued or drawn.
	/// </summary>
	public class CommandBuffer : System.IDisposable {
		public string name = "";
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
		public void DrawRenderer(Renderer renderer, Material material) { }
		public void DrawRenderer(Renderer renderer, Material material, int submeshIndex) { }
		public void Clear() { }
		public void Release() { }
		public void Dispose() { }
	}
}
