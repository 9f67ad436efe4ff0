// Part of the Unity engine stand-in (editor side).
// The code imports this namespace without using a type of it; one type keeps the namespace present.
namespace UnityEditor.Animations
{
	public sealed class AnimatorController : UnityEngine.RuntimeAnimatorController
	{
	}
}
