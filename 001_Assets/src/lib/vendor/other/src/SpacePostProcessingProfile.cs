using UnityEngine.PostProcessing;

public class SpacePostProcessingProfile : PostProcessingProfile
{
}
