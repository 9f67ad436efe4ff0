using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The snapshot window's picker as it fills it: entries built from the template, each click runs its own action, the
// clear button the window's, and Clear removes the entries before a refill.
[Collection("PlayMode")]
public class SnapshotPickerTests
{
	[Fact]
	public void EntriesFromTheTemplateClickTheirOwnActionAndClearRemovesThem()
	{
		PlayMode.Reset();
		var picker = UIBlank.Build<SnapshotPickerWinBaseInternal>();
		picker.Template.gameObject.SetActive(false);
		var clicked = new List<string>();
		picker.OnClickClear = () => clicked.Add("clear");
		picker.AddItem(new Texture2D(2, 2), "Sepia", () => clicked.Add("Sepia"));
		picker.AddItem(new Texture2D(2, 2), "Noir", () => clicked.Add("Noir"));
		SnapshotPickerItemBaseInternal[] Entries() => picker.GetComponentsInChildren<SnapshotPickerItemBaseInternal>().Where(e => e != picker.Template).ToArray();
		Assert.Equal(new[] { "Sepia", "Noir" }, Entries().Select(e => e.Name.text));
		Entries()[1].OnClick();
		picker.ClickClearButton();
		Assert.Equal(new[] { "Noir", "clear" }, clicked);
		picker.Clear();
		PlayMode.Run(1);
		Assert.Empty(Entries());
	}
}
