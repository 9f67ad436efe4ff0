/*
 * Tests the networked object manager's spawning. A spawn whose bundle the server lacks must
 * neither throw nor create anything. A spawn message with a zero spawn limit must be refused.
 * Cached prefabs must spawn at their position, take an asset id from their URL and pass their
 * start parameters to their entry script. Log callbacks are unhooked in finally blocks so later
 * tests in the collection don't keep feeding them.
 */
using System.Collections.Generic;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class NetworkedSpawnTests
{
	[Fact]
	public void SpawnOfAnAssetTheServerLacksCreatesNothingAndDoesNotThrow()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		var errors = new List<string>();
		// Only exceptions are collected, so other logs from the failed download don't fail the
		// test.
		Application.LogCallback log = (m, s, t) => { if (t == LogType.Exception) errors.Add(m); };
		Application.logMessageReceived += log;
		try
		{
			string url = Host.Server + "/worldapi/asset-987654/missing.bundle";
			NetworkedObjectManagerBaseInternal.Instantiate(url, 7, new Position(Vector3.one, Quaternion.identity));
			// Pace is on, and sixty frames give the failing download time to finish before the
			// checks.
			PlayMode.Run(60);
			Assert.Empty(errors);
			Assert.Empty(Object.FindObjectsOfType<NetworkedObject>());
		}
		finally { Application.logMessageReceived -= log; }
	}

	[Fact]
	public void ZeroSpawnLimitRefusesTheSpawnWithANotice()
	{
		PlayMode.Reset();
		var logs = new List<string>();
		Application.LogCallback log = (m, s, t) => logs.Add(m);
		Application.logMessageReceived += log;
		try
		{
			var manager = new GameObject("Networked Object Manager").AddComponent<NetworkedObjectManagerBaseInternal>();
			// The message carries the URL, 7, position and rotation as their ToString forms, and
			// SpawnLimit 0. The "Spawn Item" notice is expected with no "Got request to
			// instantiate" log, so the limit is checked before the request is handled.
			manager.OnRecieveMessage((byte)MessageCode.SpawnNetworkedObject, new VariableHashtable
			{
				{ 0, "http://127.0.0.1:1/asset-1/x" }, { 1, 7 }, { 2, Vector3.zero.ToString() }, { 3, Quaternion.identity.ToString() },
				{ 4, 3 }, { 5, null }, { "SpawnLimit", 0 }
			});
			Assert.Contains(logs, m => m.Contains("Spawn Item"));
			Assert.DoesNotContain(logs, m => m.Contains("Got request to instantiate"));
		}
		finally { Application.logMessageReceived -= log; }
	}

	/// <summary>
	/// Stores the dictionary that Load receives so the test can check that the very same instance
	/// arrives.
	/// </summary>
	class Greeter : SP2Script   // a user-content entry script
	{
		public IDictionary<object, object> Parameters;
		public override void Load(IDictionary<object, object> startParameters) => Parameters = startParameters;
	}

	[Fact]
	public void SpawnedObjectsTakeTheirPlaceAndAssetIdAndStartTheirEntryScript()
	{
		PlayMode.Reset();
		AppBootstrap.AssetUrl = Host.Server + "/assets";
		// objectCache is private and static, so it is reached by reflection. Entries keyed by full
		// URL let Instantiate find these prefabs without a download.
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		var bundle = new GameObject("Bundle");
		// Inactive objects are skipped by FindObjectsOfType, so the cached templates under this
		// inactive parent don't count among the spawned objects.
		bundle.SetActive(false);
		GameObject Cached(string url, string name)
		{
			var go = new GameObject(name, typeof(NetworkedObject), typeof(Greeter));
			go.transform.SetParent(bundle.transform);
			cache[AppBootstrap.GetUrl(url)] = go;
			return go;
		}
		Cached("items/asset-77/bench.bundle", "Bench");
		Cached("items/plain/lamp.bundle", "Lamp");
		var start = new VariableHashtable { { "colour", "red" } };

		NetworkedObjectManagerBaseInternal.Instantiate(AppBootstrap.GetUrl("items/asset-77/bench.bundle"), 1001, new Position(new Vector3(4, 0, 2), Quaternion.identity), start);
		NetworkedObjectManagerBaseInternal.Instantiate(AppBootstrap.GetUrl("items/plain/lamp.bundle"), 1001, new Position(Vector3.one, Quaternion.identity));
		PlayMode.Run(3);
		var spawned = Object.FindObjectsOfType<NetworkedObject>();
		// Instantiated copies get a suffix on their name, so they are matched by prefix.
		var bench = System.Array.Find(spawned, n => n.name.StartsWith("Bench"));
		var lamp = System.Array.Find(spawned, n => n.name.StartsWith("Lamp"));
		// The asset id "77" is expected from the asset-77 folder in the URL. The lamp's plain
		// folder gives none.
		Assert.Equal(("77", new Vector3(4, 0, 2)), (bench.ItemIdentifier, bench.transform.position));
		Assert.Same(start, bench.GetComponent<Greeter>().Parameters);
		Assert.True(string.IsNullOrEmpty(lamp.ItemIdentifier));
		Assert.Equal(Vector3.one, lamp.transform.position);
	}
}
