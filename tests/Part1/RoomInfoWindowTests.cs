/*
 * Open builds the room info window from RoomInfoWinPrefab with admin and member row templates,
 * then gives every object in it a RectTransform. It adds a confirm window and shows room 23,
 * returning once the title is filled. One test edits the room, first with a non-numeric spawn
 * limit and then with 7, and reads it back through AppBootstrap.GetRoomInfo. The other opens the
 * members panel, finds the pending request row and deletes it through the confirm window.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using ValviVik.Teldevik.Utility;
using Xunit;

// The room info window as the room list and the top bar open it: UIManager.RoomInfoWin.Show(roomId), on a room the tester administers.
[Collection("PlayMode")]
public class RoomInfoWindowTests
{
	static RoomInfoWinBaseInternal Open()
	{
		Host.Login();
		UIBlank.Window<RoomInfoWinBaseInternal>("RoomInfoWinPrefab", ("OriginalAdminObj", typeof(MemberItemBaseInternal)), ("OriginalMemberObj", typeof(MemberItemBaseInternal)));
		// The true argument includes inactive children, so hidden templates and panels get a
		// RectTransform too.
		foreach (var t in UIManager.Instance.RoomInfoWinPrefab.GetComponentsInChildren<Transform>(true)) t.gameObject.AddComponent<RectTransform>();
		UIBlank.Build<ConfirmWinBaseInternal>();
		var win = UIManager.RoomInfoWin;
		// Cleared before Show, so the wait below sees the text Show writes rather than one left
		// from an earlier open.
		win.TittleTxt.text = "";
		win.Show(23);
		PlayMode.RunUntil(() => win.TittleTxt.text != "", 300);
		return win;
	}

	[Fact]
	public void AdminEditsTheRoomAndABadSpawnLimitIsRefused()
	{
		var win = Open();
		Assert.True(win.InfoEditBtn.gameObject.activeSelf);
		// The same handler opens the edit panel on the first call and submits the form on the
		// later calls.
		win.InfoEditBtnOnClick();
		Assert.True(win.InfoEditPanel.activeSelf);
		// Typed with surrounding spaces but read back as "Loft Two", so the saved name is trimmed.
		win.NameInput.text = "  Loft Two ";
		win.SpawnInput.text = "lots";
		win.AnyoneTgl.isOn = true;
		win.InfoEditBtnOnClick();
		Assert.Equal(Translation.Get("RoomSpawnLimitError"), win.ErrorInfoTxt.text);

		win.SpawnInput.text = "7";
		win.InfoEditBtnOnClick();
		RoomProfile saved = null;
		// The save button turning non-interactable marks the save as sent; 30 more frames pass
		// before the room is read back.
		PlayMode.RunUntil(() => !win.InfoSaveBtn.interactable, 300);
		PlayMode.Run(30);
		AppBootstrap.GetRoomInfo(23, p => saved = p);
		PlayMode.RunUntil(() => saved != null, 300);
		Assert.Equal("Loft Two", saved.Name);
		Assert.Equal(7, saved.SpawnLimit);
	}

	[Fact]
	public void AdminSeesTheRequestInTheMembersListAndDeletingItRefreshesTheList()
	{
		var win = Open();
		win.MembersBtnOnClick();
		win.RequestsTitle.CategoryOnClick();
		// The title takes the request count as its argument: "1" before the delete, "0" after.
		Assert.Equal(Translation.Get("RoomRequestTitle", new[] { "1" }), win.RequestsTitle.NameTxt.text);
		var row = win.MembersPanel.transform.parent.GetComponentsInChildren<MemberItemBaseInternal>();
		// A request row is one that is active and shows an active approve button.
		var request = System.Array.Find(row, r => r.gameObject.activeSelf && r.ApproveMemberBtn.gameObject.activeSelf);
		Assert.True(request.DeleteBtn.gameObject.activeSelf);
		request.DeleteBtnOnClick();
		// The delete goes through only once the confirm window's OK is pressed.
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		PlayMode.RunUntil(() => !request.gameObject.activeSelf, 300);
		Assert.Equal(Translation.Get("RoomRequestTitle", new[] { "0" }), win.RequestsTitle.NameTxt.text);
	}
}
