/*
 * Shows bundles that each hold one group, built by Bundle, and compares the item names on the
 * active rows with what the server draws for them.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class BundleWinTests
{
	/// <summary>
	/// ModeValue and Amount get the same number, so one argument sets both the mode's value and the
	/// amount.
	/// </summary>
	static BundleData Bundle(BundleGroup.BundleGroupModeType mode, int value, params int[] itemIds) => new BundleData
	{
		BundleGroups = new[] { new BundleGroup { Mode = mode, ModeValue = value, Amount = value, Items = itemIds.Select(id => new BundleGroupItem { ItemID = id }).ToArray() } }
	};

	[Fact]
	public void UsingABundlePreviewsWeightedDrawsOfItsItemsFromTheServer()
	{
		Host.Login();
		var Rows = Part2Ui.BundleWin();
		var win = UIManager.BundleWin;

		win.Show(7, "Starter Pack", Bundle(BundleGroup.BundleGroupModeType.Percentage, 150, 42, 44));
		PlayMode.RunUntil(() => Rows().Length > 0, 300);
		Assert.Equal("Starter Pack", win.TitleTxt.text);
		// A Percentage group with value 150 over items 42 and 44 is expected to give three rows,
		// and each row must name one of those two items.
		Assert.Equal(3, Rows().Length);
		Assert.All(Rows(), n => Assert.Contains(n, new[] { "Red Shirt", "Green Hat" }));

		win.Show(7, "Hat Box", Bundle(BundleGroup.BundleGroupModeType.Amount, 1, 44));
		PlayMode.RunUntil(() => Rows().Length == 1, 300);
		Assert.Equal(new[] { "Green Hat" }, Rows());

		win.Show(504, "Hat Box", Bundle(BundleGroup.BundleGroupModeType.Amount, 1, 42));   // "Get" opens the inventory item
		PlayMode.RunUntil(() => Rows().Length == 1, 300);
		// After Get, the rows are expected to settle on the server's single Green Hat, and the Get
		// button is expected to hide.
		win.GetBtnOnClicked();
		PlayMode.RunUntil(() => Rows().Length == 1 && Rows()[0] == "Green Hat", 300);
		Assert.Equal(new[] { "Green Hat" }, Rows());
		Assert.False(win.GetBtn.gameObject.activeSelf);
	}
}
