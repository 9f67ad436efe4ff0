/*
 * Logs in, registers a player whose avatar component is disabled, and builds an inactive store
 * with two chests named 1 and 9, each with a BoxCollider. It then adds
 * SuitStoreManagerBaseInternal and activates the store. Each chest is clicked and its Open button
 * pressed by label, with a frame after each step. Unity log messages are collected to check that
 * one chest was refused and one gave an artefact, and the screen state must end as Outfit.
 */
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A suit store placed in a region: its chests (children named by suit id) are clicked, then opened from the "Open" button.
[Collection("PlayMode")]
public class SuitStoreTests
{
	[Fact]
	public void OpeningAChestOfThePlayersGenderShowsTheSuitAndOneOfTheOtherGenderIsRefused()
	{
		Host.Login();
		// CurrentScreen is static, so it is set to Normal here and put back to Normal at the end,
		// letting surrounding tests start from the same state.
		UIBaseInternal.CurrentScreen = UIBaseInternal.ScreenState.Normal;
		var player = new GameObject("PlayerChar");
		new GameObject("Avatar").transform.SetParent(player.transform);
		player.transform.GetChild(0).gameObject.AddComponent<AvatarComponentBaseInternal>().enabled = false;
		WorldManager.RegisterPlayer(player);   // no appearance loaded: a male skeleton
		var store = new GameObject("Suit Store");
		// The chests are placed under the store while it is inactive, so the manager finds both
		// when it starts.
		store.SetActive(false);
		foreach (var id in new[] { "1", "9" })
		{
			var chest = new GameObject(id);
			chest.AddComponent<BoxCollider>();
			chest.transform.SetParent(store.transform);
		}
		store.AddComponent<SuitStoreManagerBaseInternal>();
		store.SetActive(true);
		var log = new List<string>();
		Application.LogCallback onLog = (m, s, t) => log.Add(m);
		Application.logMessageReceived += onLog;
		// Screen.height - 100 is 100 pixels below the top, because Unity's screen y counts up from
		// the bottom; the pointer stays there for every click.
		Input.FeedMousePosition(new Vector3(100, Screen.height - 100, 0));

		foreach (var id in new[] { "1", "9" })
		{
			store.transform.Find(id).GetComponent<ClickableBaseInternal>().InvokeClick();
			PlayMode.Run(1);
			// ClickButton reports whether a button labelled Open was drawn and clicked.
			Assert.True(GuiInput.ClickButton("Open"));
			PlayMode.Run(1);
		}
		// Waits up to 600 frames for a set log line before the handler is removed, so messages
		// logged several frames after the last click are still collected.
		PlayMode.RunUntil(() => log.Exists(m => m.Contains("Need to reimplement")), 600);
		Application.logMessageReceived -= onLog;
		Assert.Contains(log, m => m.Contains("This chest was not meant for you."));
		Assert.Contains(log, m => m.Contains("You have discovered an artefact!"));
		Assert.Equal(UIBaseInternal.ScreenState.Outfit, UIBaseInternal.CurrentScreen);
		UIBaseInternal.CurrentScreen = UIBaseInternal.ScreenState.Normal;
	}
}
