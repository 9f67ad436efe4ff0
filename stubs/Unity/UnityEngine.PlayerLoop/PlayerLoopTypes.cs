// Part of the Unity engine stand-in: the namespace is imported by the code; no player-loop systems are used.
namespace UnityEngine.PlayerLoop
{
	public struct Initialization { }
}
