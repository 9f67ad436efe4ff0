using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Space.* client services as a region script reaches them: IPC broadcast, UI buttons and hints, input, string and maths helpers.
[Collection("PlayMode")]
public class LuaClientServicesTests
{
	/// <summary>
	/// Binds the local o to the script's object, then runs three frames so the script has started.
	/// </summary>
	static ScriptingRuntimeBaseInternal Lua(string lua, string name = "Obj")
	{
		var runtime = Host.Script(new GameObject(name), "local o = Space.Host.ExecutingObject\n" + lua);
		PlayMode.Run(3);
		return runtime;
	}

	[Fact]
	public void BroadcastReachesEveryListenerWithItsArgumentsUntilUnregistered()
	{
		PlayMode.Reset();
		// Shared registrations are static, so they are cleared before this test registers its own.
		TeldeVik.Scripting.Client.SShared.ClearAll();
		var a = Lua("Space.Shared.RegisterBroadcastFunction('race', 'lap', function(n, who) o.Name = o.Name .. n .. who end)\nfunction quit() Space.Shared.UnregisterBroadcastFunction('race', 'lap') end", "a");
		var b = Lua("Space.Shared.RegisterBroadcastFunction('race', 'lap', function(n, who) o.Name = o.Name .. n .. who end)", "b");
		var caller = Lua("function lap(n) o.Name = Space.Shared.CallBroadcastFunction('race', 'lap', {n, 'x'}) .. '' end\nfunction lap1() lap(1) end\nfunction lap2() lap(2) end", "c");
		caller.CallScriptFunction("lap1");
		PlayMode.Run(3);
		a.CallScriptFunction("quit");
		PlayMode.Run(2);
		caller.CallScriptFunction("lap2");
		PlayMode.Run(3);
		// a unregistered after lap 1, so it only appended "1x"; b heard both calls: "b1x2x".
		Assert.Equal("a1x", a.gameObject.name);
		Assert.Equal("b1x2x", b.gameObject.name);
		// The caller's name holds the value returned by the second call, made after only b was
		// left listening.
		Assert.Equal("1", caller.gameObject.name);
	}

	// A value one script shares under a namespace and key is read by another; a key holding the separator is refused.
	[Fact]
	public void SharedGlobalSetByOneScriptIsReadByAnother()
	{
		PlayMode.Reset();
		TeldeVik.Scripting.Client.SShared.ClearAll();
		Lua("Space.Shared.SetGlobal('race', 'leader', 'ann')", "a");
		// A key that was never set reads nil, and tostring makes it "nil": "ann" + "nil".
		var b = Lua("o.Name = Space.Shared.GetGlobal('race', 'leader') .. tostring(Space.Shared.GetGlobal('race', 'none'))\nfunction bad() Space.Shared.SetGlobal('race', 'x-$%$-y', 1) end", "b");
		Assert.Equal("annnil", b.gameObject.name);
		b.CallScriptFunction("bad");
		PlayMode.Run(2);
		// A refused key stops the whole script, not just the failing call.
		Assert.False(b.Running);
	}

	[Fact]
	public void ScriptAddsAnActivityButtonShowsARouteAndHidesTheUI()
	{
		UIHost.LogIn();
		var buttons = Object.Instantiate(UIHost.Make(typeof(ActivityButtonsBaseInternal)));
		buttons.SetActive(true);
		var runtime = Lua("Space.UI.AddGlobalActionButton('Dance', 'Start dancing', function() o.Name = 'dancing' end)\nSpace.UI.ShowPathToLocation('Treasure', Vector.New(5, 0, 5))\nfunction done() Space.UI.ClearGlobalActionButton('Dance') Space.UI.ShowUI = false end");
		// Single throws unless exactly one active button reads "Dance".
		var dance = buttons.GetComponentsInChildren<SWButtonBaseInternal>().Single(b => b.gameObject.activeSelf && b.ButtonText?.text == "Dance");
		dance.onClick.Invoke();
		PlayMode.Run(2);
		Assert.Equal("dancing", runtime.gameObject.name);
		// The route object is named after the label and placed at the target point.
		Assert.Equal(new Vector3(5, 0, 5), GameObject.Find("Route - Treasure").transform.position);
		runtime.CallScriptFunction("done");
		PlayMode.Run(2);
		Assert.DoesNotContain(buttons.GetComponentsInChildren<SWButtonBaseInternal>(), b => b.gameObject.activeInHierarchy && b.ButtonText?.text == "Dance");
		Assert.False(UIManager.Instance.gameObject.activeSelf);
	}

	[Fact]
	public void ScriptReadsKeysMouseAndVR()
	{
		PlayMode.Reset();
		// The object name starts empty, so it only holds what the input handlers append.
		var runtime = Lua("o.SubscribeToEvents()\nlocal i = Space.Input\no.OnUpdate(function() if i.GetKeyDown('space') then o.Name = o.Name .. 'k' end if i.GetMouseDown(1) then o.Name = o.Name .. 'm' .. tostring(i.IsVRAvailable) end end)", "");
		Input.FeedKeyDown(KeyCode.Space);
		PlayMode.Run(2);
		Input.FeedMouseButtonDown(1);
		PlayMode.Run(2);
		Assert.True(runtime.Running);
		// Key, then mouse button 1 with VR reported unavailable: "k" + "m" + "false".
		Assert.Equal("kmfalse", runtime.gameObject.name);
	}

	[Fact]
	public void StringAndMathsHelpers()
	{
		PlayMode.Reset();
		var runtime = Lua("local s, m = Space.String, Space.Math\no.Name = s.MD5('abc') .. ' ' .. s.Base64Decode(s.Base64Encode('hi')) .. ' ' .. s.EncodeURL('a b') .. ' ' .. m.Lerp(0, 10, 0.25) .. ' ' .. m.NextPowerOfTwo(5) .. ' ' .. #s.GenerateGUID()");
		// Worked values: the MD5 hex of "abc", a Base64 round trip, the space encoded as '+',
		// Lerp(0, 10, 0.25) = 2.5, NextPowerOfTwo(5) = 8, and a 32-character GUID string with no
		// hyphens.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72 hi a+b 2.5 8 32", runtime.gameObject.name);
	}
}
