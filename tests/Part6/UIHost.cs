using System;
using System.Reflection;
using App;
using UnityEngine;
using UnityEngine.StandIn;

// The scene's part for the UI tests: a logged-in player and the overlay as the scene holds it (UIManager with each
// window prefab in its plainest form, the tool tip, the loading and confirm windows).
static class UIHost
{
	public static void LogIn(string user = "tester")
	{
		Host.Connect();
		Session.Inventory.Clear();   // a fresh start, as the program has after its login
		foreach (string busy in new[] { "requestPending", "loadingInProgress" })   // no region load left running by an earlier host
			typeof(WorldManager).GetField(busy, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public)?.SetValue(null, false);
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, user, "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		foreach (var p in typeof(UIManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
			if (typeof(Component).IsAssignableFrom(p.FieldType) || p.Name == "_isLoadingMainUI") p.SetValue(null, p.FieldType == typeof(bool) ? false : null);
		Prefabs.Register();
		var ui = Prefabs.Blank("UIManager", typeof(UIManager));
		foreach (var f in typeof(UIManager).GetFields())
		{
			var win = f.Name.EndsWith("Prefab") ? typeof(UIManager).GetProperty(f.Name.Substring(0, f.Name.Length - 6)) : null;
			if (win != null && typeof(Component).IsAssignableFrom(win.PropertyType) && !win.PropertyType.IsAbstract)
				f.SetValue(ui.GetComponent<UIManager>(), Make(win.PropertyType));
		}
		ui.SetActive(true);
		foreach (var t in new[] { typeof(ToolTipBaseInternal), typeof(LoadingWinBaseInternal), typeof(ConfirmWinBaseInternal) })
			UnityEngine.Object.Instantiate(Make(t)).SetActive(true);
		PlayMode.Run(2);
	}

	// Another player's avatar in the region, with its loader, character controller and movement.
	public static AvatarComponentBaseInternal OtherAvatar()
	{
		var go = new GameObject("Other Avatar");
		go.AddComponent<AvatarLoaderBaseInternal>().Details = new PlayerAvatar { Appearance = new PlayerAppearanceData() };
		var other = go.AddComponent<AvatarComponentBaseInternal>();
		other.AvatarID = Session.AvatarID + 1;
		go.AddComponent<CharacterController>();
		other.Controller = go.AddComponent<AvatarControllerBaseInternal>();
		PlayMode.Frame();
		return other;
	}

	// A prefab in its plainest form: the component, a blank child for each field, and the project's own components in
	// those children filled the same way, two levels down.
	public static GameObject Make(Type type, int depth = 2)
	{
		var prefab = Prefabs.Blank(type.Name, type);
		foreach (var t in prefab.GetComponentsInChildren<Transform>(true)) t.gameObject.AddComponent<RectTransform>();
		Component c = prefab.GetComponent(type);
		foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (depth > 0 && f.FieldType.Assembly == type.Assembly && typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
			{
				var child = Make(f.FieldType, depth - 1);
				child.SetActive(true);
				child.transform.SetParent(prefab.transform);
				f.SetValue(c, child.GetComponent(f.FieldType));
			}
		return prefab;
	}
}
