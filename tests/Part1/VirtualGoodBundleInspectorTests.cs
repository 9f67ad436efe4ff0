/*
 * Gives a bundle two groups: a collection group with items 42 and 43, and a standard group with
 * item 44 at weight 2. It draws the bundle's editor pass by pass through GuiInput. It opens group
 * 2 and its item by clicking their labelled buttons, reads the drawn chance text, then clicks the
 * first X button and checks that only the standard group is left.
 */
using System.Linq;
using space.ValviVik;
using Group = space.ValviVik.BundleGroup;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The bundle's inspector as the editor draws it for a selected bundle: Editor.CreateEditor + OnInspectorGUI.
[Collection("PlayMode")]
public class VirtualGoodBundleInspectorTests
{
	[Fact]
	public void InspectorListsTheGroupsShowsAStandardItemsChanceAndRemovesAGroup()
	{
		PlayMode.Reset();
		var bundle = new GameObject("Bundle").AddComponent<VirtualGoodBundleBaseInternal>();
		bundle.BundleGroups = new[]
		{
			new Group { Mode = BundleMode.Collection, ModeValue = 1, Items = new[] { new BundleItem { ItemID = 42 }, new BundleItem { ItemID = 43, Weight = 3 } } },
			new Group { Mode = BundleMode.Standard, ModeValue = 4, Items = new[] { new BundleItem { ItemID = 44, Weight = 2 } } },
		};
		var inspector = Editor.CreateEditor(bundle);
		Assert.IsType<VirtualGoodBundleEditorBaseInternal>(inspector);
		// The first pass draws the buttons that ClickButton then looks for; a pass follows each
		// click so the next labels exist.
		GuiInput.RunPass(inspector.OnInspectorGUI);
		Assert.True(GuiInput.ClickButton("Group 2 (Standard)"));
		GuiInput.RunPass(inspector.OnInspectorGUI);
		Assert.True(GuiInput.ClickButton("Item 1 (44)"));
		GuiInput.RunPass(inspector.OnInspectorGUI);
		GuiInput.RunPass(inspector.OnInspectorGUI);
		// The expected figure is formatted with F2 in the running culture, matching the decimal
		// separator the inspector uses.
		Assert.Contains(GUI.Drawn, c => c.Text == "Chance of Recieving: " + 50f.ToString("F2") + "%");

		var remove = GUI.Drawn.First(c => c.Kind == "Button" && c.Text == "X");   // group 1's
		GuiInput.Click(remove.Rect.center);
		GuiInput.RunPass(inspector.OnInspectorGUI);
		// Removing group 1 leaves group 2 as the only entry, now at index 0.
		Assert.Single(bundle.BundleGroups);
		Assert.Equal(BundleMode.Standard, bundle.BundleGroups[0].Mode);
	}
}
