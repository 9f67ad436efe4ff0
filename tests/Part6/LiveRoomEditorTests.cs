/*
 * Drives each sub-window of the live room editor against a floor built by Floor, which has two
 * lights, two settings and two materials. Editor logs in and activates the editor window, and each
 * test takes one sub-window from it and calls Setup or Show. It then works a row as a click would
 * and checks the floor, renderer or transform it changed. Names reads one text field from each row
 * under a container and sorts them, so the asserts don't depend on row order.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The live room editor (UIManager.RoomEditorWin) and its sub-windows, each set up on a floor of the room as its
// buttons do: lights, materials, options, objects, the transform fields and the region templates.
[Collection("PlayMode")]
public class LiveRoomEditorTests
{
	static RoomFloorBaseInternal Floor()
	{
		var floor = new GameObject("floor").AddComponent<RoomFloorBaseInternal>();
		// Each light gets its own Light component in AffectedLights and has MaxIntensity 2.
		floor.Lights = new[] { "Lamp", "Spot" }.Select(n => new RoomLightBaseInternal { Name = n, Colourable = true, ShowDimmer = true, MaxIntensity = 2,
			AffectedLights = new[] { new GameObject(n).AddComponent<Light>() } }).ToArray();
		floor.Settings = new[] { "Music", "Doors" }.Select(n => new RoomSettingBaseInternal { Name = n }).ToArray();
		floor.Materials = new[] { "Walls", "Floor" }.Select(n => new RoomMaterialBaseInternal { Name = n }).ToArray();
		return floor;
	}

	// The editor as its opener shows it.
	static LiveRoomWindow Editor()
	{
		UIHost.LogIn();
		UIManager.RoomEditorWin.gameObject.SetActive(true);
		return UIManager.RoomEditorWin;
	}

	static string[] Names<T>(RectTransform container, System.Func<T, string> name) where T : Component =>
		container.GetComponentsInChildren<T>().Select(name).OrderBy(n => n).ToArray();

	[Fact]
	public void LightsWindowAppliesThePickedColourToTheFloorsLight()
	{
		LiveRoomWindow editor = Editor();
		// Activating the window's object is enough for it to become LiveRoomWindow.Instance.
		Assert.Same(editor, LiveRoomWindow.Instance);
		RoomFloorBaseInternal floor = Floor();
		editor.LightsWin.Setup(floor);
		Assert.Equal(new[] { "Lamp", "Spot" }, Names<LiveRoomColourEntry>(editor.LightsWin.Container, e => e.Name.text));
		LiveRoomColourEntry spot = editor.LightsWin.Container.GetComponentsInChildren<LiveRoomColourEntry>().First(e => e.Name.text == "Spot");
		spot.Brightness.value = 0.5f;
		spot.OpenPicker();
		UIManager.ColorPickerWin.OnColorChange(Color.red);
		UIManager.ColorPickerWin.OnOKBtnClicked();
		Light light = floor.Lights[1].AffectedLights[0];
		Assert.Equal(Color.red, light.color);
		// Brightness 0.5 with MaxIntensity 2 gives an intensity of 1 (0.5 × 2).
		Assert.Equal(1f, light.intensity);
		// The Lamp light keeps its colour: only the picked entry's lights change.
		Assert.NotEqual(Color.red, floor.Lights[0].AffectedLights[0].color);
	}

	[Fact]
	public void MaterialsWindowListsSlotsAndOpensThePicker()
	{
		LiveRoomMaterialWin win = Editor().MaterialWin;
		win.Setup(Floor());
		Assert.Equal(new[] { "Floor", "Walls" }, Names<LiveRoomMaterialItem>(win.Container, i => i.Name.text));
		win.Container.GetComponentInChildren<LiveRoomMaterialItem>().SelectForPicking();
		Assert.True(win.Picker.gameObject.activeSelf);
		win.CloseMaterialPicker();
		Assert.False(win.Picker.gameObject.activeSelf);
	}

	[Fact]
	public void MaterialSlotTakesTheSavedPackMaterialFromThePickersCache()
	{
		LiveRoomMaterialWin win = Editor().MaterialWin;
		RoomFloorBaseInternal floor = Floor();
		win.Setup(floor);
		win.Container.GetComponentInChildren<LiveRoomMaterialItem>().SelectForPicking();
		// Three distinct materials let the assert tell which one landed in each slot.
		Material plain = new Material((Shader)null), bricks = new Material((Shader)null), tiles = new Material((Shader)null);
		var pack = new GameObject("Stone pack").AddComponent<MaterialPackageBaseInternal>();
		pack.Materials = new[] { new MaterialPackageItem { Material = tiles }, new MaterialPackageItem { Material = bricks } };
		// The cache is keyed by the player item id that the slot's saved data names, 77 here.
		win.Cache.GetLoadedPackages[77] = new LiveRoomMaterialCachedItem { Package = pack };   // an owned pack the picker loaded
		var wall = new GameObject("wall").AddComponent<MeshRenderer>();
		wall.sharedMaterials = new[] { plain, plain };
		floor.Materials[0].AssociatedMaterials = new[] { new RoomMaterialInstanceBaseInternal { Renderer = wall, MaterialIndex = 1 } };
		// Item 77 and index 1 select bricks, the pack's second material, from the cached package.
		// Bricks goes only into slot 1 of the wall, the slot the material instance names, and slot
		// 0 stays plain.
		floor.Materials[0].SetFromNetwork(new SerializedRoomMaterial { PlayerItemID = 77, MaterialIndex = 1, ResourcePath = "packs/stone" });
		Assert.Equal(new[] { plain, bricks }, wall.sharedMaterials);
		Assert.Equal((77, 1), (floor.Materials[0].PlayerItemID, floor.Materials[0].MaterialIDX));
	}

	[Fact]
	public void FurnitureIconShowsTheItemsNameAndItsWholeIcon()
	{
		PlayMode.Reset();
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		var icon = Object.Instantiate(UIHost.Make(typeof(LiveRoomFurnitureIcon))).GetComponent<LiveRoomFurnitureIcon>();
		icon.Set(ItemFactory.ItemInstanceFromXML(new GameItem<System.Xml.XmlNode, System.Xml.XmlNode> { TypeCode = "InventoryFurniture", PlayerGameItemID = 611,
			ItemID = 611, Name = "Sofa", Icon = "items/611/icon.png" }));
		Assert.Equal("Sofa", icon.Name.text);
		Texture2D tex = icon.Icon.sprite.texture;
		// The sprite's rect spans the whole texture, so the icon is not cropped.
		Assert.Equal(new Rect(0, 0, tex.width, tex.height), icon.Icon.sprite.rect);
	}

	[Fact]
	public void OptionsWindowTogglesEachSetting()
	{
		LiveRoomOptionsWin win = Editor().OptionsWin;
		win.Setup(Floor());
		LiveRoomOptionsItem[] rows = win.Container.GetComponentsInChildren<LiveRoomOptionsItem>();
		Assert.Equal(new[] { "Doors", "Music" }, rows.Select(r => r.Name.text).OrderBy(n => n));
		// After only the first row is toggled, it reads Disable while the untouched second row
		// reads Enable.
		rows[0].Toggle();
		Assert.Equal(new[] { "Disable", "Enable" }, rows.Select(r => r.ButtonText.text));
	}

	[Fact]
	public void ObjectsWindowListsTheAreasFurniture()
	{
		LiveRoomObjectsWin win = Editor().ObjectsWin;
		new GameObject("sofa").AddComponent<RoomFurnitureBaseInternal>().ItemName = "Sofa";
		new GameObject("lamp").AddComponent<RoomFurnitureBaseInternal>().ItemName = "Lamp";
		win.UpdateFromArea();
		// A second call still gives two rows, so refreshing doesn't add duplicates.
		win.UpdateFromArea();
		PlayMode.Run(1);
		Assert.Equal(new[] { "Lamp", "Sofa" }, Names<LiveRoomObjectListItem>(win.Container, i => i.NameField.text));
	}

	[Fact]
	public void PropertiesWindowShowsAndAppliesTheTransform()
	{
		LiveRoomPropertiesWin win = Editor().PropertyWin;
		var box = new GameObject("box");
		box.transform.position = new Vector3(1, 2, 3);
		win.Show(box);
		PlayMode.Run(1);
		// Position fields are written with six decimals.
		Assert.Equal(new[] { "1.000000", "2.000000", "3.000000" }, new[] { win.PosX.text, win.PosY.text, win.PosZ.text });
		win.RotY.text = "90";
		win.ScaleZ.text = "2";
		win.ApplyUpdate();
		Assert.Equal(90f, box.transform.eulerAngles.y, 3);
		// Only ScaleZ was edited, so X and Y keep their shown value of 1.
		Assert.Equal(new Vector3(1, 1, 2), box.transform.localScale);
	}

	[Fact]
	public void TemplatesWindowListsOwnedRegionsAndAsksBeforeSwapping()
	{
		LiveRoomTemplateWin win = Editor().TemplatesWin;
		bool done = false;
		// Logs in and refreshes the inventory first, because the window lists region templates
		// from the items giver6 owns.
		Session.LoginLastVisited(() => done = true, e => done = true, "giver6", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		done = false;
		Session.Inventory.Refresh(() => done = true);
		PlayMode.RunUntil(() => done, 600);
		win.Setup(Floor());
		Assert.Equal(new[] { "Beach Template", "Loft Template" }, Names<LiveRoomTemplateItem>(win.Container, i => i.Name.text));
		win.Container.GetComponentInChildren<LiveRoomTemplateItem>().Select();
		// Picking a template opens the confirm window instead of swapping at once.
		Assert.True(ConfirmWinBaseInternal.Instance.gameObject.activeSelf);
	}
}
