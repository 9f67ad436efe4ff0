// Part of the Unity engine stand-in (Post-processing stack v1: values held, nothing is rendered).
namespace UnityEngine.PostProcessing
{
	public class PostProcessingProfile : ScriptableObject
	{
		public AntialiasingModel antialiasing = new AntialiasingModel();
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public ScreenSpaceReflectionModel screenSpaceReflection = new ScreenSpaceReflectionModel();
		public FogModel fog = new FogModel();
		public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
		public MotionBlurModel motionBlur = new MotionBlurModel();
		public BloomModel bloom = new BloomModel();
		public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
		public UserLutModel userLut = new UserLutModel();
		public VignetteModel vignette = new VignetteModel();
	}

	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}
}
