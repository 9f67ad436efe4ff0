using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A region's script object: the runtime starts from its Start coroutine and runs ScriptContents with the S* types.
[Collection("PlayMode")]
public class LuaScriptingRuntimeTests
{
	static readonly List<string> Errors = new List<string>();

	static ScriptingRuntimeBaseInternal Run(string lua, int frames = 3)
	{
		PlayMode.Reset();
		Errors.Clear();
		Application.logMessageReceived -= OnLog;
		Application.logMessageReceived += OnLog;
		var go = new GameObject("Lamp");
		go.AddComponent<Light>();
		var runtime = go.AddComponent<ScriptingRuntimeBaseInternal>();
		runtime.ScriptContents = lua;
		runtime.ScriptLibraries = new TextAsset[0];
		runtime.Resources = new SResource[0];
		runtime.Events = new SUnityEvent[0];
		runtime.ObjectReferences = new SGameObjectReference[0];
		PlayMode.Run(frames);
		return runtime;
	}

	static void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception) Errors.Add(text);
	}

	[Fact]
	public void ScriptReachesItsObjectComponentsAndGlobals()
	{
		var runtime = Run(@"
local obj = Space.Host.ExecutingObject
obj.Light.Intensity = Space.Math.Clamp(7, 0, 4)
obj.Light.Color = Vector.New(Color.New(0.5, 0.25, 1, 1).R, 0, 0)
obj.Name = Space.String.Replace('Lamp-on', '-', ' ') .. ' ' .. #{1,2,3}");
		Assert.Empty(Errors);
		Assert.True(runtime.Running);
		Assert.Equal("Lamp on 3", runtime.gameObject.name);
		Assert.Equal(4f, runtime.GetComponent<Light>().intensity);
		Assert.Equal(0.5f, runtime.GetComponent<Light>().color.r);
	}

	[Fact]
	public void CoroutineWaitsTheSecondsItYieldsAndDelayedCallbacksRunFromUpdate()
	{
		var runtime = Run(@"
local obj = Space.Host.ExecutingObject
function steps()
  obj.Name = 'a'
  coroutine.yield(1)
  obj.Name = obj.Name .. 'b'
  coroutine.yield()
  obj.Name = obj.Name .. 'c'
end
Space.Host.StartCoroutine(steps)
Space.Host.InvokeDelayed(function() obj.Name = obj.Name .. 'd' end, 2)", 5);
		Assert.Equal("a", runtime.gameObject.name);
		PlayMode.Run(40);
		Assert.Equal("abc", runtime.gameObject.name);
		PlayMode.Run(40);
		Assert.Equal("abcd", runtime.gameObject.name);
		Assert.Empty(Errors);
	}
}
