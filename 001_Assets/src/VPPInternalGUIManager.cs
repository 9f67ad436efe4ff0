using UnityEngine;

// The scene's GUI root: buildMenu holds the menu prefabs (content viewers, ...).
public class VPPInternalGUIManager : MonoBehaviour
{
	public static VPPInternalGUIManager instance;
	public Transform buildMenu;

	private void Awake() {
		instance = this;
	}
}
