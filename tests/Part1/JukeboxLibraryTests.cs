/*
 * Logs in, builds the jukebox window with its music library window, and places a jukebox hint in
 * the scene. It then presses the music button, waits for the lists to fill from the server, and
 * searches the library.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class JukeboxLibraryTests
{
	/// <summary>
	/// Puts a music item under a child named after its list, which is how the shown helper tells
	/// queue items from library items.
	/// </summary>
	static GameObject Item(Component win, string list)
	{
		var item = Part2Ui.Prefab(typeof(MusicItemBaseInternal));
		var parent = new GameObject(list).transform;
		parent.SetParent(win.transform);
		item.transform.SetParent(parent);
		return item;
	}

	[Fact]
	public void MusicButtonOpensTheLibraryWithTheQueueAndSearchFiltersTheLibrary()
	{
		Host.Login();
		var prefab = Part2Ui.Root("JukeboxWinPrefab", typeof(JukeboxWinBaseInternal));
		var lib = Part2Ui.Prefab(typeof(MusicLibWinBaseInternal)).GetComponent<MusicLibWinBaseInternal>();
		lib.transform.SetParent(prefab.transform);
		lib.OriginalQueueItemObj = Item(lib, "Queue");
		lib.OriginalMusicLibItemObj = Item(lib, "Library");
		prefab.GetComponent<JukeboxWinBaseInternal>().MusicLibWin = lib;
		new GameObject("Jukebox").AddComponent<JukeboxVolumeHintBaseInternal>().MusicCategory = "Pop";
		PlayMode.Frame();

		UIManager.JukeboxWin.MusicBtn_OnClick();
		var win = UIManager.JukeboxWin.MusicLibWin;
		// Gives the names of active items under the given list that carry MusicInfo.
		System.Func<string, string[]> shown = list => win.GetComponentsInChildren<MusicItemBaseInternal>(true)
			.Where(i => i.transform.parent.name == list && i.gameObject.activeSelf && i.MusicInfo != null).Select(i => i.NameTxt.text).ToArray();
		// Waits up to 300 frames, since both lists fill from server replies.
		PlayMode.RunUntil(() => shown("Library").Length == 3 && shown("Queue").Length == 2, 300);
		Assert.True(win.gameObject.activeSelf);
		Assert.Equal(new[] { "Morning", "Evening", "Noon" }, shown("Library"));
		Assert.Equal(new[] { "Morning - Band A", "Evening - Band B" }, shown("Queue"));

		// The query matches none of the three shown names, so the filter checks more than the name
		// text.
		win.SearchInput.text = "band c";
		win.SearchBtnOnClicked();
		Assert.Equal(new[] { "Noon" }, shown("Library"));
	}
}
