/*
 * Opens the curator items window for a stored key and checks the account's items, their status and
 * price, and the review link. Curator, also used by other test files, points the editor at the
 * test server and saves the key in a CreatorSettings asset at a fixed path.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class CuratorStatusWindowTests
{
	// The editor tools pointed at the curator's stand-in (beside the game server's), the creator's key where the login stores it.
	internal static CreatorSettings Curator(string key)
	{
		EditorPrefs.SetString("CuratorAddress", Host.Server + "/");
		var creator = ScriptableObject.CreateInstance<CreatorSettings>();
		creator.CuratorAPIKey = key;
		AssetDatabase.CreateAsset(creator, "Assets/Editor Default Resources/Space Upload Settings.asset");
		return creator;
	}

	/// <summary>
	/// Label texts from the last GUI pass, in draw order.
	/// </summary>
	static string[] Labels() => GUI.Drawn.Where(c => c.Kind == "Label").Select(c => c.Text).ToArray();

	[Fact]
	public void MenuListsTheAccountsItemsAndSendsAPendingOneToReview()
	{
		PlayMode.Reset();
		Curator("ANN42KEY");
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Items and Status"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.Contains("Items in account (2)", Labels());
		Assert.Contains("Oak Table", Labels());
		Assert.Contains("1,500", Labels());
		Assert.Contains("Released", Labels());
		// Exactly one item gets a review button, per the server's list.
		Assert.Single(GUI.Drawn, c => c.Text == "Send to review");

		LogHistory.Clear();
		// The confirm dialog is answered yes, so the click opens the item's review page, seen as a
		// logged OpenURL.
		UnityEditor.StandIn.Answers.Dialog = true;
		Assert.True(GuiInput.ClickButton("Send to review"));
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.Contains(LogHistory.Entries, e => e.Message == "Application.OpenURL: " + Constants.CuratorUrl + "items/7/review");
		EditorWindow.GetWindow<CuratorStatusWindow>().Close();
	}

	[Fact]
	public void AWrongKeyLeavesTheListEmptyAndLogsTheError()
	{
		PlayMode.Reset();
		Curator("WRONG");
		LogHistory.Clear();
		UnityEditor.StandIn.Menu.Run("Space/Items and Status");
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		Assert.Contains("Items in account (0)", Labels());
		Assert.Contains(LogHistory.Entries, e => e.Type == LogType.Error && e.Message.StartsWith("Curator items could not be loaded"));
		EditorWindow.GetWindow<CuratorStatusWindow>().Close();
	}
}
