/*
 * Run wraps a callback-style call and waits up to 300 frames for its response. It returns null if
 * none comes. Item 502 is updated and deleted without error, and a second delete returns an error
 * with the message "No such item.".
 */
using App;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class GameItemTests
{
	static GenericResponse Run(System.Action<System.Action<GenericResponse>> call)
	{
		GenericResponse result = null;
		call(r => result = r);
		PlayMode.RunUntil(() => result != null, 300);
		return result;
	}

	[Fact]
	public void UpdateThenDeleteAnOwnedItem()
	{
		Host.Login();
		var item = new GameItem<string, string> { PlayerGameItemID = 502, Customization = "red" };
		Assert.False(Run(item.Update).Error);
		Assert.False(Run(item.Delete).Error);
		GenericResponse again = Run(item.Delete);
		Assert.True(again.Error);
		Assert.Equal("No such item.", again.Message);
	}
}
