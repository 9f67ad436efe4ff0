/*
 * Forwards Unity's per-frame update and GUI callbacks to the shared cursor state.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CursorHookBaseInternal : MonoBehaviour
{
	public void Update()
	{
		App.PointerUiState.UpdateCursorVisibility();
	}

	/// <summary>
	/// OnGUI can run several times per frame, once for each GUI event.
	/// </summary>
	public void OnGUI()
	{
		App.PointerUiState.DrawCursor();
	}
}
