using App;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class DevLoginTests
{
	static string Login(string user, string password)
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		AppBootstrap.BaseUrl = Host.Server + "/worldapi";
		string result = null;
		Session.LoginLastVisited(() => result = "ok", e => result = "error: " + e, user, password, "lastvisited");
		PlayMode.RunUntil(() => result != null, 300);
		return result;
	}

	[Fact]
	public void RightPasswordFillsTheSession()
	{
		Assert.Equal("ok", Login("tester", "secret"));
		Assert.Equal("tester", Session.UserName);
		Assert.Equal(1001u, Session.AvatarID);
		Assert.NotNull(Session.Grid);
	}

	[Theory]
	[InlineData("tester", "wrong")]
	[InlineData("", "")]
	public void WrongPasswordOrNoUserIsRefused(string user, string password)
	{
		Assert.Equal("error: Invalid username or password.", Login(user, password));
	}
}
