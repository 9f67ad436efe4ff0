// Part of the Unity engine stand-in. JsonUtility calls these around reading and writing.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
