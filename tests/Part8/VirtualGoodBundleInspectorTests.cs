using System.Linq;
using space.ValviVik;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class VirtualGoodBundleInspectorTests
{
	[Fact]
	public void BundleInspectorShowsEachItemsChanceAndDeletesAGroup()
	{
		PlayMode.Reset();
		var bundle = new GameObject("Starter Pack").AddComponent<VirtualGoodBundleBaseInternal>();
		bundle.BundleGroups = new[] {
			new space.ValviVik.BundleGroup { Mode = BundleMode.Standard, ModeValue = 4, Items = new[] { new BundleItem { ItemID = 11 }, new BundleItem { ItemID = 12, Weight = 0 } } },
			new space.ValviVik.BundleGroup { Mode = BundleMode.Collection, ModeValue = 1, Items = new[] { new BundleItem { ItemID = 13 } } } };
		var inspector = Editor.CreateEditor(bundle);
		void Pass() => GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Pass();
		foreach (var fold in new[] { "Group 1 (Standard)", "Item 1 (11)", "Item 2 (12)" })
		{
			Assert.True(GuiInput.ClickButton(fold));
			Pass();
		}
		Pass();
		Assert.Equal(new[] { "Chance of Recieving: 25.00%", "Chance of Recieving: 25.00%" }, GUI.Drawn.Where(c => c.Text.StartsWith("Chance")).Select(c => c.Text));
		Assert.Equal(1u, bundle.BundleGroups[0].Items[1].Weight); // a zero weight is raised to one

		Assert.True(GuiInput.ClickButton("X"));
		Pass();
		Assert.Equal(13, bundle.BundleGroups.Single().Items.Single().ItemID);
	}
}
