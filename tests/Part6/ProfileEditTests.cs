using App;
using UnityEngine.StandIn;
using Xunit;

// The player's own profile window: Edit fills the form from the server, Save sends it and shows the saved values;
// the profile read back from the server has them.
[Collection("PlayMode")]
public class ProfileEditTests
{
	[Fact]
	public void EditedProfileIsSavedAndShown()
	{
		UIHost.LogIn();
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, "profiler6", "secret", "lastvisited");   // a profile no other test reads
		PlayMode.RunUntil(() => done, 600);
		UIManager.MainUI.ProfileImageOnClick();
		PlayerWinBaseInternal win = UIManager.PlayerWin;
		PlayMode.RunUntil(() => win.UserNameTxt.text == "profiler6", 600);

		win.InfoEditBtnOnClick();
		PlayMode.RunUntil(() => win.TitleDropDown.SelectedContent != null, 600);
		Assert.True(win.InfoEditPanelObj.activeSelf);
		win.NameInput.text = "Pro Filer";
		win.CityInput.text = "Bergen";
		win.AboutInput.text = "Hi there";
		win.CountryDropDown.ItemOnSelected("Norway", 1);
		win.TitleDropDown.ItemOnSelected("Builder", 0);
		win.MaleTgl.isOn = true;
		win.InfoEditBtnOnClick();
		PlayMode.RunUntil(() => win.InfoStaticPanelObj.activeSelf, 600);
		Assert.Equal(("Pro Filer", "Bergen, Norway", "Builder", "Hi there"), (win.NameTxt.text, win.FromTxt.text, win.TitleTxt.text, win.AboutTxt.text));

		UserProfile saved = null;
		AppBootstrap.GetUserInfo(p => saved = p, Session.AvatarID);
		PlayMode.RunUntil(() => saved != null, 600);
		Assert.Equal(("Pro Filer", "M", "Bergen", "Builder"), (saved.RealName, saved.Gender, saved.City, saved.Title));
	}
}
