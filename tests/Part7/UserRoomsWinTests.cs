/*
 * Shows the rooms window twice after a login and checks that the server's two rooms are listed
 * once, not twice, and that the allowed count ends the regions text.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// My rooms: the window lists the user's rooms from region/user/ and shows enabled/allowed from the answer.
[Collection("PlayMode")]
public class UserRoomsWinTests
{
	[Fact]
	public void ShowListsTheRoomsOnceAndTheAllowedCountFromTheServer()
	{
		Host.Login();
		UIBlank.Build<LoadingWinBaseInternal>();
		var win = UIBlank.Build<UserRoomsWinBaseInternal>();
		UIBlank.Build<UserRoomItemBaseInternal>(win.OriginalRoomObj);
		win.gameObject.SetActive(false);
		for (int i = 0; i < 2; i++)
		{
			win.gameObject.SetActive(false);
			win.Show();
			PlayMode.RunUntil(() => win.gameObject.activeSelf, 300);
		}
		PlayMode.Run(2);
		// The template item has no RoomInfo, so only listed rooms are counted.
		var rooms = Object.FindObjectsOfType<UserRoomItemBaseInternal>().Where(r => r.RoomInfo != null).ToList();
		Assert.Equal(2, rooms.Count);
		Assert.Contains(rooms, r => r.NameTxt.text == "Garden");
		Assert.EndsWith("/2</size></b>", win.RegionsText.text);
	}
}
