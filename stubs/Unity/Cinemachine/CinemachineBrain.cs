// Part of the Unity engine stand-in (Cinemachine package: values held, cameras are not driven).
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineBrain : MonoBehaviour
	{
		public enum UpdateMethod { FixedUpdate, LateUpdate, SmartUpdate }
		public UpdateMethod m_UpdateMethod = UpdateMethod.SmartUpdate;
	}

	public class CinemachineTargetGroup : MonoBehaviour
	{
		[System.Serializable]
		public struct Target
		{
			public Transform target;
		}

		public Target[] m_Targets = new Target[0];
	}
}
