/*
 * Logs in, loads the inventory, places two chests and clicks them. One chest's key is not held and
 * it asks for it; the other's key is held, so it pays the recipe's reward and uses up the key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Locked chests placed in a region: a click crafts the chest's recipe from the key in the player's inventory.
[Collection("PlayMode")]
public class LockedChestTests
{
	static LockedChestBaseInternal Chest(int key)
	{
		var go = new GameObject("Chest " + key);
		go.AddComponent<Animation>().clip = new AnimationClip();
		var chest = go.AddComponent<LockedChestBaseInternal>();
		chest.KeyID = key;
		chest.RecipeID = 11;
		return chest;
	}

	[Fact]
	public void AChestOpensWithItsKeyAndPaysTheRewardAndOneWithoutTheKeyAsksForIt()
	{
		UIHost.LogIn();
		bool loaded = false;
		// The inventory is loaded first so the chests can check their keys against it.
		Session.Inventory.Refresh(() => loaded = true);
		PlayMode.RunUntil(() => loaded, 600);
		var locked = Chest(9999);
		var vault = Chest(4701);
		// The chests add their own clickable, which is found after these frames.
		PlayMode.Run(2);

		locked.GetComponent<ClickableBaseInternal>().InvokeClick();
		Assert.Contains("Need a key", UIManager.NoticeWin.CenterNoticeTxt.text);

		var log = new List<string>();
		// Collects log messages, where the reward line appears.
		Application.logMessageReceived += (m, s, t) => log.Add(m);
		vault.GetComponent<ClickableBaseInternal>().InvokeClick();
		PlayMode.RunUntil(() => log.Exists(m => m.Contains("You got")), 600);
		Assert.Contains(log, m => m.Contains("You got 25 " + Constants.SilverName));
		loaded = false;
		Session.Inventory.Refresh(() => loaded = true);
		PlayMode.RunUntil(() => loaded, 600);
		// A second refresh shows key 4701 gone after the chest opened.
		Assert.DoesNotContain(Session.Inventory, i => i.ItemID == 4701);
	}
}
