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
		try
		{
			var a = new GameObject("a").AddComponent<ClickableWebsiteBaseInternal>(); a.URL = "http://a.example";
			var b = new GameObject("b").AddComponent<ClickableWebsiteBaseInternal>(); b.URL = "http://b.example";
			PlayMode.Run(1);
			b.GetComponent<ClickableBaseInternal>().InvokeClick();
			a.GetComponent<ClickableBaseInternal>().InvokeClick();
		}
		finally { Application.logMessageReceived -= log; }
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
		GameObject[] Planes() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name.StartsWith("Plane(")).ToArray();
		GameObject[] before = Planes();
		spawner.Spawn();
		spawner.Spawn();
		GameObject[] planes = Planes().Except(before).ToArray();
		Assert.Equal(2, planes.Length);
		Assert.All(planes, p => Assert.InRange(Vector3.Distance(p.transform.position, spawner.transform.position), 0, 175));
		Vector3 start = planes[0].transform.position;
		PlayMode.Run(1);
		Assert.True(Vector3.Distance(planes[0].transform.position, spawner.transform.position) < Vector3.Distance(start, spawner.transform.position));
		planes[1].transform.position = spawner.transform.position + Vector3.up * 250;
		PlayMode.Run(1);
		Assert.True(planes[1] == null && planes[0] != null);
	}
}
