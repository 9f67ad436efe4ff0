using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A region's mini-game (an ActivityScript): a click opens the intro window with the cost from the server; Start pays
// the Mios and starts the game; the finished game's score is submitted and the result window shows the Mios earned.
[Collection("PlayMode")]
public class MiniGameActivityTests
{
	class Darts : ActivityScript   // the region's own activity script
	{
		/// <summary>
		/// Counts calls to ActivityStart; the paid game must start exactly once.
		/// </summary>
		public int Started;
		void Start() => Initialise();
		protected override void ActivityStart() => Started++;
		protected override void ActivityAbort() { }
		/// <summary>
		/// Reports a finished, successful round with the given score.
		/// </summary>
		public void Done(float score) => Finish(true, score);
	}

	// Logs in as the given user, with the player, the UI and the game on a clickable object of the region.
	static T Game<T>(string user, string password, string objectName, int achievementId) where T : ActivityScript
	{
		Host.Login();
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, user, password, "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		Host.PlayerWithCamera();
		new GameObject("UI").AddComponent<UIBaseInternal>();
		var place = new GameObject(objectName);
		place.AddComponent<BoxCollider>();
		var game = place.AddComponent<T>();
		// Set in the same frame as AddComponent, before Start calls Initialise.
		game.AchievementID = achievementId;
		return game;
	}

	[Fact]
	public void PaidGameStartsAndItsScoreEarnsMios()
	{
		var game = Game<Darts>("player6", "secret", "Dart board", 99601);   // a balance no other test reads
		WorldManager.allowPlayerSearch = false;   // online, as outside the editor's preview
		try
		{
			// The name comes from the server's activity info; this waits for it before clicking.
			PlayMode.RunUntil(() => game.Name == "Darts", 600);
			game.GetComponent<ClickableBaseInternal>().InvokeClick();
			PlayMode.Run(2);
			// The intro's Start button shows the cost, 30 Mios.
			Assert.True(GuiInput.ClickButton("Start (30 Mios)"));
			PlayMode.RunUntil(() => game.Started == 1, 600);
			Assert.True(game.Active);

			game.Done(0.5f);
			PlayMode.Run(2);
			PlayMode.RunUntil(() => GUI.Drawn.Exists(c => c.Text.StartsWith("Earned 20 Mios")), 600);
			// Once finished, the game is no longer active.
			Assert.False(game.Active);
			UIBaseInternal.RefreshBalance();
			PlayMode.RunUntil(() => Session.Silver == 90, 600);   // 100 - 30 + 20
		}
		finally { WorldManager.allowPlayerSearch = true; }
	}

	[Fact]
	public void AGameThePlayerCannotPayForLeavesThePlayerFree()
	{
		var game = Game<Darts>("pal", "pal", "Dart board", 99601);   // no Mios
		WorldManager.allowPlayerSearch = false;
		try
		{
			PlayMode.RunUntil(() => game.Name == "Darts", 600);
			game.GetComponent<ClickableBaseInternal>().InvokeClick();
			PlayMode.Run(2);
			// Cleared so that only messages from this click are searched.
			LogHistory.Clear();
			Assert.True(GuiInput.ClickButton("Start (30 Mios)"));
			PlayMode.RunUntil(() => System.Array.Exists(LogHistory.Entries, e => e.Message.Contains("You need 30 Mios")), 600);
			Assert.False(game.Active);
			// A refused start leaves the avatar unlocked.
			Assert.False(WorldManager.GetPlayerAvatar().Locked);
		}
		finally { WorldManager.allowPlayerSearch = true; }
	}

	/// <summary>
	/// A progressive game also loads the player's items for the activity and reports XP with the
	/// score.
	/// </summary>
	class Fishing : ProgressiveActivityScript<System.Xml.XmlNode, System.Xml.XmlNode>
	{
		void Start() => Initialise();
		protected override void ActivityStart() { }
		protected override void ActivityAbort() { }
		public void Done(int xp, float score) => Finish(true, xp, score);
	}

	[Fact]
	public void ProgressiveGameLoadsItsItemsAndAddsTheXpOfAFinishedRound()
	{
		var game = Game<Fishing>("angler6", "secret", "Pier", 99602);
		WorldManager.allowPlayerSearch = false;
		try
		{
			// Waits for both the activity info and the player's items.
			PlayMode.RunUntil(() => game.Name == "Fishing" && game.PlayerItems.Count > 0, 600);
			Assert.Equal(new[] { "Silver Rod" }, game.PlayerItems.ConvertAll(i => i.Name));
			bool? ended = null;
			game.StartRunning(ok => ended = ok);   // started by its quest step
			game.Done(15, 0.8f);
			// The StartRunning callback gets the round's success straight away, with no frame in
			// between.
			Assert.True(ended);
			PlayMode.RunUntil(() => GUI.Drawn.Exists(c => c.Text.StartsWith("Earned 26 Mios")), 600);
			ActivityInfo info = null;
			AppBootstrap.RequestActivityInfo(99602, i => info = i);
			PlayMode.RunUntil(() => info != null, 600);
			// The round's 15 XP have been added to what the account already had.
			Assert.Equal(20, info.CurrentXP);
		}
		finally { WorldManager.allowPlayerSearch = true; }
	}
}
