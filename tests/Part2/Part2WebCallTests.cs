/*
 * Each test logs in and drives callback-style web calls through Call, which runs frames until the
 * callback has delivered a result, so every assertion sees a finished answer.
 */
using System.Linq;
using App;
using UnityEngine.StandIn;
using Xunit;

// The web calls of the auction, friends, jukebox and quest windows, answered by the server stand-in.
[Collection("PlayMode")]
public class Part2WebCallTests
{
	/// <summary>
	/// If 300 frames pass without a result, Call returns null, and the caller's next access fails
	/// instead of reporting a timeout.
	/// </summary>
	static T Call<T>(System.Action<System.Action<T>> call) where T : class
	{
		T result = null;
		call(r => result = r);
		PlayMode.RunUntil(() => result != null, 300);
		return result;
	}

	[Fact]
	public void AuctionListsFollowModeSearchAndPaging()
	{
		Host.Login();
		// A null AuctionInfos is treated as an empty list.
		string[] Names(AuctionList l) => (l.AuctionInfos ?? new AuctionInfo[0]).Select(a => a.Name).ToArray();
		Assert.Equal(new[] { "Red Hat", "Blue Sofa", "Green Hat" }, Names(Call<AuctionList>(cb => AppBootstrap.GetAuctionList(cb, "allauctions", "", 0, 0))).Take(3));
		// The search "HAT" is expected to match "Hat" regardless of case.
		Assert.Equal(new[] { "Red Hat", "Green Hat" }, Names(Call<AuctionList>(cb => AppBootstrap.GetAuctionList(cb, "allauctions", "HAT", 0, 0))));
		// With the paging arguments 2 and 1, the page is expected to start at Green Hat, the third
		// item of the unfiltered list.
		Assert.Equal(new[] { "Green Hat" }, Names(Call<AuctionList>(cb => AppBootstrap.GetAuctionList(cb, "allauctions", "", 2, 1))).Take(1));
		var bids = Call<AuctionList>(cb => AppBootstrap.GetAuctionList(cb, "mybids", "", 0, 0));
		Assert.Equal(40, bids.AuctionInfos.Single().MyBid);
		Assert.Equal(new[] { "Blue Sofa" }, Names(Call<AuctionList>(cb => AppBootstrap.GetAuctionList(cb, "myauctions", "", 0, 0))));
	}

	[Fact]
	public void AcceptingAFriendRequestOnceMakesAFriendAndAnAnsweredRequestChangesNothing()
	{
		Host.Login();
		// LoadFriendList takes a plain Action, so cb(1) hands Call a non-null object to end its
		// wait.
		Call<object>(cb => Session.LoadFriendList(() => cb(1)));
		Assert.Contains(Session.FriendRequests, r => r.RequestID == 501 && r.ID == 1003);
		AppBootstrap.AcceptFriendRequest(1003, 501);
		PlayMode.RunUntil(() => !Session.FriendRequests.Any(r => r.RequestID == 501), 300);
		Assert.Contains(1003u, FriendIdRegistry.FriendIds);

		// Declining the request that was already accepted, then reloading, must not bring the
		// request back or remove the friend.
		AppBootstrap.DeclineFriendRequest(501);
		PlayMode.Run(60);
		Call<object>(cb => Session.LoadFriendList(() => cb(1)));
		Assert.DoesNotContain(Session.FriendRequests, r => r.RequestID == 501);
		Assert.True(Session.HasFriend(1003));
	}

	[Fact]
	public void JukeboxPlaylistTracksPlayFromTheAssetServerAndVotesNeedATrack()
	{
		Host.Login();
		var list = Call<PlayerPlaylist>(cb => AppBootstrap.GetPlaylist("Pop", cb));
		Assert.Equal(new[] { "Morning", "Evening" }, list.PlayInfoArray.Select(p => p.Name));
		// The asset URL, with any trailing slash trimmed, is joined to the track's relative path.
		Assert.Equal(AppBootstrap.AssetUrl.TrimEnd('/') + "/music/morning.ogg", AppBootstrap.FixJukeboxLink(list.PlayInfoArray[0].Path));
		Assert.Empty(Call<PlayerPlaylist>(cb => AppBootstrap.GetPlaylist("Rock", cb)).PlayInfoArray ?? new PlayInfo[0]);
		Assert.False(Call<GenericResponse>(cb => AppBootstrap.RecordJukeboxVote(11, 1, cb)).Error);
		// A vote for track 0 is expected to come back with Error set.
		Assert.True(Call<GenericResponse>(cb => AppBootstrap.RecordJukeboxVote(0, 1, cb)).Error);
	}

	[Fact]
	public void RewardsComeWithTheirTypeAndAMissingIconStillAnswers()
	{
		Host.Login();
		var gold = Call<GameReward>(cb => AppBootstrap.GetReward(2, cb));
		Assert.Equal((int)Constants.GameRewardType.Gold, gold.RewardType);
		Assert.Equal(3, gold.RewardValue);
		var item = Call<GameReward>(cb => AppBootstrap.GetReward(3, cb));
		Assert.Equal("A red hat", item.RewardDescription);
		// The reward's icon is not on disk, yet the description still arrives.
		Assert.False(System.IO.File.Exists(AppBootstrap.GetGameRewardIconLocalPath(item.RewardIcon)));
	}
}
