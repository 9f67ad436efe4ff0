// Part of the Unity engine stand-in.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				PlayMode.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled => m_enabled && m_gameObject != null && !m_destroyed && m_gameObject.activeInHierarchy;
	}
}
