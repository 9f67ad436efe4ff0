// Part of the Unity engine stand-in (Post-processing stack v1: values held, nothing is rendered).
using System;

namespace UnityEngine.PostProcessing
{
	/// <summary>
	/// Each model keeps an enabled flag and a Settings struct seeded by its constructor; unlike the
	/// package, the structs hold only some of its fields, and several hold none.
	/// </summary>
	[Serializable]
	public abstract class PostProcessingModel
	{
		[SerializeField] bool m_Enabled;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	// Each model holds its Settings struct; reading gives a copy, and assigning it back stores it (as in the package).
	[Serializable]
	public abstract class PostProcessingModel<T> : PostProcessingModel where T : struct
	{
		[SerializeField] T m_Settings;
		public T settings { get { return m_Settings; } set { m_Settings = value; } }
		protected PostProcessingModel(T defaults) { m_Settings = defaults; }
	}

	[Serializable]
	public class AntialiasingModel : PostProcessingModel<AntialiasingModel.Settings>
	{
		/// <summary>
		/// Unlike the package, the antialiasing method and its FXAA or TAA settings can't be set
		/// here.
		/// </summary>
		[Serializable] public struct Settings { }
		public AntialiasingModel() : base(new Settings()) { }
	}

	[Serializable]
	public class AmbientOcclusionModel : PostProcessingModel<AmbientOcclusionModel.Settings>
	{
		[Serializable] public struct Settings { public float intensity; public bool ambientOnly; }
		public AmbientOcclusionModel() : base(new Settings { intensity = 1f, ambientOnly = true }) { }
	}

	[Serializable]
	public class ScreenSpaceReflectionModel : PostProcessingModel<ScreenSpaceReflectionModel.Settings>
	{
		[Serializable] public struct Settings { }
		public ScreenSpaceReflectionModel() : base(new Settings()) { }
	}

	[Serializable]
	public class FogModel : PostProcessingModel<FogModel.Settings>
	{
		[Serializable] public struct Settings { }
		public FogModel() : base(new Settings()) { }
	}

	[Serializable]
	public class DepthOfFieldModel : PostProcessingModel<DepthOfFieldModel.Settings>
	{
		[Serializable] public struct Settings { public float focusDistance; public float aperture; public float focalLength; }
		public DepthOfFieldModel() : base(new Settings { focusDistance = 10f, aperture = 5.6f, focalLength = 50f }) { }
	}

	[Serializable]
	public class MotionBlurModel : PostProcessingModel<MotionBlurModel.Settings>
	{
		[Serializable] public struct Settings { public float shutterAngle; }
		public MotionBlurModel() : base(new Settings { shutterAngle = 270f }) { }
	}

	[Serializable]
	public class BloomModel : PostProcessingModel<BloomModel.Settings>
	{
		[Serializable] public struct BloomSettings { public float intensity; public float threshold; public float radius; }
		[Serializable] public struct LensDirtSettings { public Texture texture; public float intensity; }
		[Serializable] public struct Settings { public BloomSettings bloom; public LensDirtSettings lensDirt; }
		public BloomModel() : base(new Settings { bloom = new BloomSettings { intensity = 0.5f, threshold = 1.1f, radius = 4f }, lensDirt = new LensDirtSettings { intensity = 3f } }) { }
	}

	[Serializable]
	public class ChromaticAberrationModel : PostProcessingModel<ChromaticAberrationModel.Settings>
	{
		[Serializable] public struct Settings { public float intensity; }
		public ChromaticAberrationModel() : base(new Settings { intensity = 0.1f }) { }
	}

	[Serializable]
	public class UserLutModel : PostProcessingModel<UserLutModel.Settings>
	{
		[Serializable] public struct Settings { public Texture2D lut; public float contribution; }
		public UserLutModel() : base(new Settings { contribution = 1f }) { }
	}

	[Serializable]
	public class VignetteModel : PostProcessingModel<VignetteModel.Settings>
	{
		[Serializable] public struct Settings { public Color color; public float intensity; }
		public VignetteModel() : base(new Settings { color = new Color(0f, 0f, 0f, 1f), intensity = 0.45f }) { }
	}
}
