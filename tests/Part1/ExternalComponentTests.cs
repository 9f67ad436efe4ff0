/*
 * Copies the test assembly into streaming assets under a given file name and has the component
 * load ExternalProbe from it. On a standalone target the probe is added and called; on WebGL
 * nothing loads.
 */
using System.IO;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ExternalProbe : MonoBehaviour
{
	/// <summary>
	/// Writes its arguments into the object's name so the test can see the call: the data, a colon,
	/// and the object count.
	/// </summary>
	void TeldevikConstruct(string data, Object[] objects)
	{
		gameObject.name = data + ":" + objects.Length;
	}
}

[Collection("PlayMode")]
public class ExternalComponentTests
{
	static GameObject Host(string dll)
	{
		// Overwrites any copy of that name already there.
		File.Copy(typeof(ExternalProbe).Assembly.Location, Path.Combine(Application.streamingAssetsPath, dll), true);
		var go = new GameObject("host");
		var ext = go.AddComponent<ExternalComponentBaseInternal>();
		ext.AssemblyName = dll;
		ext.FullyQualifiedClassName = "ExternalProbe";
		ext.InitialisationData = "hello";
		ext.Objects = new Object[] { go };
		return go;
	}

	[Fact]
	public void StandaloneBuildLoadsTheClassAndCallsItsConstructor()
	{
		PlayMode.Reset();
		var go = Host("ExternalProbeA.dll");
		PlayMode.Frame();
		Assert.Equal("hello:1", go.name);
		Assert.Contains(go.GetComponents<MonoBehaviour>(), c => c.GetType().FullName == "ExternalProbe");
	}

	[Fact]
	public void NonStandaloneBuildLoadsNothing()
	{
		PlayMode.Reset();
		// Set back to StandaloneWindows64 in finally, so a failing assert does not leave WebGL for
		// later tests.
		EditorUserBuildSettings.activeBuildTarget = BuildTarget.WebGL;
		try
		{
			var go = Host("ExternalProbeB.dll");
			PlayMode.Frame();
			Assert.Equal("host", go.name);
		}
		finally { EditorUserBuildSettings.activeBuildTarget = BuildTarget.StandaloneWindows64; }
	}
}
