using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The login scene's cursor hook: a custom cursor texture hides the system cursor (and counts as pointer over UI); without one it shows again.
[Collection("PlayMode")]
public class CursorHookTests
{
	[Fact]
	public void CustomCursorHidesTheSystemCursor()
	{
		PlayMode.Reset();
		new GameObject("Login").AddComponent<CursorHookBaseInternal>();
		try
		{
			PointerUiState.SetCursorTexture(new Texture2D(16, 16));
			// The hook needs one frame to apply the texture.
			PlayMode.Run(1);
			Assert.False(Cursor.visible);
			Assert.True(PointerUiState.IsPointerOverUi());
		}
		finally { PointerUiState.SetCursorTexture(null); }
		PlayMode.Run(1);
		Assert.True(Cursor.visible);
	}
}
