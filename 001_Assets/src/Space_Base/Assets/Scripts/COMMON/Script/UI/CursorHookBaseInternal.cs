using UnityEngine;

[AddComponentMenu("")]
public class CursorHookBaseInternal : MonoBehaviour
{
	public void Update()
	{
		App.PointerUiState.bdj();
	}

	public void OnGUI()
	{
		App.PointerUiState.bdi();
	}
}
