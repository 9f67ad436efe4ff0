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
		Application.LogCallback log = (m, s, t) => { if (t == LogType.Exception) errors.Add(m); };
		Application.logMessageReceived += log;
		try
		{
			string url = Host.Server + "/worldapi/asset-987654/missing.bundle";
			NetworkedObjectManagerBaseInternal.Instantiate(url, 7, new Position(Vector3.one, Quaternion.identity));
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
}
