/*
 * Each test builds a prop on a fresh GameObject and runs a frame or more. After that the prop has
 * a ClickableBaseInternal that the test did not add, and the test drives it by invoking that click
 * or calling the prop's own methods. The results are checked through log messages caught from
 * Application.OpenURL, clones found by name, or the windows the click opens. The clothing NPC test
 * first builds blank inventory, customisation and info windows and registers a player avatar,
 * because the NPC's click and the inventory's item click act on them.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Scene props run from their Unity messages and clicks: the website link, the random planes, the clothing NPC, and the
// avatar's face-shape sliders and facial expressions on its blend shapes.
[Collection("PlayMode")]
public class ScenePropsTests
{
	[Fact]
	public void WebsiteLinkOpensItsUrlOnClick()
	{
		PlayMode.Reset();
		var opened = new List<string>();
		Application.LogCallback log = (m, s, t) => { if (m.StartsWith("Application.OpenURL: ")) opened.Add(m.Substring(21)); };
		Application.logMessageReceived += log;
		// The finally block unhooks the handler even when a click throws, so log messages from
		// later tests do not land in this list.
		try
		{
			var a = new GameObject("a").AddComponent<ClickableWebsiteBaseInternal>(); a.URL = "http://a.example";
			var b = new GameObject("b").AddComponent<ClickableWebsiteBaseInternal>(); b.URL = "http://b.example";
			PlayMode.Run(1);
			b.GetComponent<ClickableBaseInternal>().InvokeClick();
			a.GetComponent<ClickableBaseInternal>().InvokeClick();
		}
		finally { Application.logMessageReceived -= log; }
		// The clicks went to b and then to a, so the URLs must come in that order, each link
		// opening its own.
		Assert.Equal(new[] { "http://b.example", "http://a.example" }, opened);
	}

	[Fact]
	public void PlanesSpawnAroundTheSpawnerFlyForwardAndGoBeyond200m()
	{
		PlayMode.Reset();
		var plane = new GameObject("Plane");
		var spawner = new GameObject("spawner").AddComponent<RandomPlaneSpawnerBaseInternal>();
		spawner.SpawnObject = plane;
		spawner.Speed = 50;
		spawner.transform.position = new Vector3(1000, 0, 0);
		PlayMode.Run(1);
		// Spawned copies are found by the "Plane(" prefix Unity gives clones, as in
		// "Plane(Clone)"; the template itself is named "Plane" and is not counted.
		GameObject[] Planes() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name.StartsWith("Plane(")).ToArray();
		GameObject[] before = Planes();
		spawner.Spawn();
		spawner.Spawn();
		// Taking away the planes that existed before leaves only the two from these Spawn calls.
		GameObject[] planes = Planes().Except(before).ToArray();
		Assert.Equal(2, planes.Length);
		// Both new planes must appear within 175 units of the spawner.
		Assert.All(planes, p => Assert.InRange(Vector3.Distance(p.transform.position, spawner.transform.position), 0, 175));
		Vector3 start = planes[0].transform.position;
		PlayMode.Run(1);
		// After one frame the first plane must be nearer the spawner than where it started.
		Assert.True(Vector3.Distance(planes[0].transform.position, spawner.transform.position) < Vector3.Distance(start, spawner.transform.position));
		// Placing the second plane 250 units above the spawner puts it past the 200 m in the
		// test's name, so after a frame it must be destroyed (Unity's == null) while the first
		// plane, still near, remains.
		planes[1].transform.position = spawner.transform.position + Vector3.up * 250;
		PlayMode.Run(1);
		Assert.True(planes[1] == null && planes[0] != null);
	}

	[Fact]
	public void ClothingNpcOpensTheClothesAndCustomisesOnlyClothing()
	{
		UIHost.LogIn();
		UIBlank.Window<InventoryWinBaseInternal>("InventoryWinPrefab", ("OriginalInventoryObj", typeof(InventoryItemBaseInternal)),
			("OriginalCategoryObj", typeof(CategoryItemBaseInternal)), ("OriginalSubCategoryObj", typeof(CategoryItemBaseInternal)));
		UIBlank.Window<CustomisationWinBaseInternal>("CustomizationWinPrefab");
		UIBlank.Build<InfoWinBaseInternal>();
		var player = new GameObject("PlayerChar");
		var avatar = new GameObject("Player Avatar").AddComponent<AvatarComponentBaseInternal>();
		// The avatar is given skeleton 1, the same skeleton the test items below carry.
		avatar.gameObject.AddComponent<AvatarLoaderBaseInternal>().Details = new PlayerAvatar { Skeleton = 1, Appearance = new PlayerAppearanceData() };
		avatar.AvatarID = 1001;
		avatar.transform.SetParent(player.transform);
		avatar.Controller = player.AddComponent<AvatarControllerBaseInternal>();
		WorldManager.RegisterPlayer(player);
		var npc = new GameObject("npc").AddComponent<CustomizeClothingNPCBaseInternal>();
		PlayMode.Run(2);
		npc.GetComponent<ClickableBaseInternal>().InvokeClick();
		InventoryWinBaseInternal inv = UIManager.InventoryWin;
		Assert.True(inv.gameObject.activeSelf);
		// Builds an inventory item through ItemFactory from a GameItem whose type code and ID are
		// the given values, with skeleton 1.
		PlayerInventoryItem Item(string type, int id) => ItemFactory.ItemInstanceFromXML(new GameItem<System.Xml.XmlNode, System.Xml.XmlNode> { TypeCode = type, PlayerGameItemID = id, ItemID = id, Name = type, Path = "items/42/item.bundle", Skeleton = 1 });
		inv.ItemOnClick(Item("InventoryFurniture", 611));
		// A furniture item is refused: the info window shows the refusal and the customisation
		// window stays closed.
		Assert.Equal("Sorry, you can't customise this item", Object.FindObjectOfType<InfoWinBaseInternal>().ContentText.text);
		Assert.False(UIManager.CustomizationWin.gameObject.activeSelf);
		inv.ItemOnClick(Item("InventoryClothing", 612));
		Assert.True(UIManager.CustomizationWin.gameObject.activeSelf);
	}
}
