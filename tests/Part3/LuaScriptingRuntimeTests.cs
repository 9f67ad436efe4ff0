/*
 * Runs small Lua scripts on a "Lamp" object that holds a Light and an AudioReactive component, and
 * checks the results mostly through the object's name, which the scripts set. The Run helper
 * starts a script and steps frames. With reset, it also clears play mode and the shared Errors and
 * Logs lists and re-subscribes OnLog. A later Run with reset false therefore keeps earlier scripts
 * and logs. Tests that configure the runtime after Host.Script pass zero frames, so those settings
 * are in place before the script runs.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A region's script object: the runtime starts from its Start coroutine and runs ScriptContents with the S* types.
[Collection("PlayMode")]
public class LuaScriptingRuntimeTests
{
	/// <summary>
	/// Shared by every test through OnLog; Run clears it only when reset is true.
	/// </summary>
	static readonly List<string> Errors = new List<string>();

	static ScriptingRuntimeBaseInternal Run(string lua, int frames = 3, bool reset = true)
	{
		if (reset)
		{
			PlayMode.Reset();
			Errors.Clear();
			Logs.Clear();
			// Removing before adding keeps OnLog subscribed once, however many tests reset;
			// removing a handler that is not attached does nothing.
			Application.logMessageReceived -= OnLog;
			Application.logMessageReceived += OnLog;
		}
		var go = new GameObject("Lamp");
		go.AddComponent<Light>();
		go.AddComponent<AudioReactiveBaseInternal>();
		var runtime = Host.Script(go, lua);
		PlayMode.Run(frames);
		return runtime;
	}

	static readonly List<string> Logs = new List<string>();

	static void OnLog(string text, string stack, LogType type)
	{
		Logs.Add(text);
		if (type == LogType.Error || type == LogType.Exception) Errors.Add(text);
	}

	[Fact]
	public void ScriptReachesItsObjectComponentsAndGlobals()
	{
		// Clamp(7, 0, 4) gives the intensity of 4 and the colour's R is 0.5. MinValue ends at
		// 0.25, from the AudioReactive Power plus 0.25. The name is "Lamp on" followed by 3, the
		// table's length.
		var runtime = Run(@"
local obj = Space.Host.ExecutingObject
obj.Light.Intensity = Space.Math.Clamp(7, 0, 4)
obj.Light.Color = Vector.New(Color.New(0.5, 0.25, 1, 1).R, 0, 0)
obj.AudioReactive.MinValue = obj.AudioReactive.Power + 0.25
obj.Name = Space.String.Replace('Lamp-on', '-', ' ') .. ' ' .. #{1,2,3}");
		Assert.Empty(Errors);
		Assert.True(runtime.Running);
		Assert.Equal("Lamp on 3", runtime.gameObject.name);
		Assert.Equal(4f, runtime.GetComponent<Light>().intensity);
		Assert.Equal(0.5f, runtime.GetComponent<Light>().color.r);
		Assert.Equal(0.25f, runtime.GetComponent<AudioReactiveBaseInternal>().MinValue);
	}

	[Fact]
	public void CoroutineWaitsTheSecondsItYieldsAndDelayedCallbacksRunFromUpdate()
	{
		// After 5 frames only 'a' is set, because yield(1) waits a second. 40 frames later the
		// bare yield has also passed, giving "abc". The 2-second delayed callback adds 'd' only
		// within the next 40 frames.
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

	[Fact]
	public void LuaFromOutsideRunsOnlyOnAPremiumGrid()
	{
		var search = typeof(App.WorldManager).GetField("allowPlayerSearch", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
		// The private static allowPlayerSearch is set to false for this test and put back to true
		// in finally, along with the grid.
		search.SetValue(null, false);
		try
		{
			var runtime = Run("x = 1");
			// On grid 1 the call gets the public-grid error and the name stays "Lamp"; on grid 200
			// the code runs.
			Session.Grid = new GridInfo { ID = 1 };
			runtime.CallExecLua("Space.Host.ExecutingObject.Name = 'exec'");
			PlayMode.Run(2);
			Assert.Equal("Lamp", runtime.gameObject.name);
			Assert.Contains(Errors, e => e.Contains("Executing Lua is not allowed on public grids"));
			Session.Grid = new GridInfo { ID = 200 };
			runtime.CallExecLua("Space.Host.ExecutingObject.Name = 'exec'");
			PlayMode.Run(2);
			Assert.Equal("exec", runtime.gameObject.name);
		}
		finally
		{
			search.SetValue(null, true);
			Session.Grid = null;
		}
	}

	[Fact]
	public void NetworkMessagesReachSubscribersAndSendingIsCappedAt12PerSecond()
	{
		var runtime = Run(@"
Space.Network.SubscribeToNetwork('score', function(m) Space.Host.ExecutingObject.Name = m.Key .. m.Message['n'] end)
for i = 1, 14 do Space.Network.SendNetworkMessage('ping', 'x') end");
		// Fourteen sends in one frame go past the cap of 12, yet the threshold error is logged
		// exactly once.
		Assert.Single(Errors, e => e.Contains("exceeded threshold of 12 messages"));
		// The message's "k" reaches the script as m.Key and its "v" JSON as m.Message, so n is 5
		// and the name becomes "score5".
		runtime.OnRecieveMessage("UserScript2", new Dictionary<object, object> { { "k", "score" }, { "v", "{\"n\":5}" } });
		PlayMode.Run(2);
		Assert.Equal("score5", runtime.gameObject.name);
	}

	[Fact]
	public void SharedFunctionOfOneScriptIsCalledFromAnotherWithTheArguments()
	{
		var callee = Run("Space.Shared.RegisterFunction('shop', 'sum', function(a, b) Space.Host.ExecutingObject.Name = 'sum' .. (a + b) end)", 2);
		// reset is false, so the callee from the first Run stays alive and receives the call with
		// 2 and 3.
		Run("Space.Shared.CallFunction('shop', 'sum', {2, 3})", 3, false);
		Assert.Empty(Errors);
		Assert.Equal("sum5", callee.gameObject.name);
	}

	[Fact]
	public void TweenCallsTheClosureWithValuesUpToTheEnd()
	{
		// A 1-second tween from 0 to 10; after 60 frames, the last value passed to the closure is
		// 10.
		var runtime = Run("Space.Tween.Tween(0, 10, 1, function(v) Space.Host.ExecutingObject.Name = tostring(v) end)", 60);
		Assert.Empty(Errors);
		Assert.Equal("10", runtime.gameObject.name);
	}

	[Fact]
	public void ScriptErrorIsReportedWithItsLineAndAnEndlessLoopIsCut()
	{
		Run("local t = nil\nlocal n = t.field");
		Assert.Contains(Errors, e => e.Contains("Script error while executing script attached to Lamp") && e.Contains("t.field"));
		Errors.Clear();
		// Errors was cleared by hand and reset is false, so only the loop's own error is checked.
		var runtime = Run("while true do end", 3, false);
		Assert.Contains(Errors, e => e.Contains("Execution of script went on too long"));
	}

	[Fact]
	public void ACoroutineThatFailsIsReportedOnce()
	{
		Run("Space.Host.StartCoroutine(function() local t = nil\nlocal n = t.field end)", 10);
		// A coroutine that fails gives exactly one "Script error" report.
		Assert.Single(Errors, e => e.StartsWith("Script error"));
	}

	[Fact]
	public void ClickOnAnObjectRunsTheScriptsClickClosure()
	{
		var runtime = Run(@"
local obj = Space.Host.ExecutingObject
local click = obj.AddClickable()
click.Tooltip = 'Ring the bell'
click.OnClick(function() obj.Name = 'rung' end)");
		var clickable = runtime.GetComponent<ClickableBaseInternal>();
		Assert.Equal("Ring the bell", clickable.Tooltip);
		clickable.InvokeClick();
		PlayMode.Run(2);
		Assert.Empty(Errors);
		Assert.Equal("rung", runtime.gameObject.name);
	}

	// Extra actions a script adds to a clickable open as the object's menu on a click; ClearActions takes them away.
	[Fact]
	public void ScriptedExtraActionsShowInTheClickMenuAndRunTheirClosure()
	{
		var runtime = Run(@"
local obj = Space.Host.ExecutingObject
local click = obj.AddClickable()
click.AddExtraAction('Open', 'Open the lid', function() obj.Name = 'open' end)
click.AddExtraAction('Lock', 'Lock it', function() obj.Name = 'locked' end)
function clear() click.ClearActions() end");
		var go = new GameObject("PopMenu");
		go.SetActive(false);
		var menu = UIBlank.Build<PopMenuBaseInternal>(go);
		go.SetActive(true);
		var clickable = runtime.GetComponent<ClickableBaseInternal>();
		clickable.InvokeClick();
		// The button template is itself a child button, so it is left out before the labels are
		// compared.
		var buttons = menu.GetComponentsInChildren<SWButtonBaseInternal>().Where(b => b != menu.ButtonTemplate).ToList();
		Assert.Equal(new[] { "Open", "Lock" }, buttons.Select(b => b.ButtonText.text));
		buttons[1].onClick.Invoke();
		PlayMode.Run(2);
		Assert.Equal("locked", runtime.gameObject.name);
		runtime.CallScriptFunction("clear");
		PlayMode.Run(2);
		clickable.InvokeClick();
		// Once the actions are cleared, a click leaves the menu inactive.
		Assert.False(menu.gameObject.activeSelf);
	}

	[Fact]
	public void ScriptPostsANoticeToTheClient()
	{
		Run("Space.UI.AddNotification('Treasure', 'The chest is open')");
		Assert.Contains("Notice (Info): Script Treasure - The chest is open", Logs);
	}

	/// <summary>
	/// Makes a registered player whose avatar is a child of PlayerChar, with Session.AvatarID set
	/// to the same id.
	/// </summary>
	static AvatarComponentBaseInternal Player(uint id)
	{
		Session.AvatarID = id;
		var playerChar = new GameObject("PlayerChar");
		var avatar = new GameObject("Player Avatar").AddComponent<AvatarComponentBaseInternal>();
		avatar.transform.SetParent(playerChar.transform);
		avatar.AvatarID = id;
		App.WorldManager.RegisterPlayer(playerChar);
		return avatar;
	}

	[Fact]
	public void ScriptWaitsForThePlayerThenUsesItsLibraries()
	{
		// Zero frames, so the libraries and WaitForPlayer are set before the script runs; the name
		// stays "Lamp" until a player exists.
		var runtime = Run("Space.Host.ExecutingObject.Name = greet('Ada')", 0);
		runtime.ScriptLibraries = new[] { new TextAsset("function greet(n) return 'hi ' .. n end") };
		runtime.WaitForPlayer = true;
		PlayMode.Run(3);
		Assert.Equal("Lamp", runtime.gameObject.name);
		Player(1001);
		PlayMode.Run(3);
		Assert.Equal("hi Ada", runtime.gameObject.name);
	}

	[Fact]
	public void ShardPropertyBurstIsCapped()
	{
		Run("for i = 1, 14 do Space.Network.SetShardProperty('lamp3', 'on' .. i) end");
		Assert.Contains(Errors, e => e.Contains("SetShardProperty attempt with key lamp3 exceeded threshold"));
	}

	[Fact]
	public void OwnerIsTheObjectOwnerTheAvatarOrTheLocalClient()
	{
		// Play mode is reset here and Run is called with reset false, so the player registered
		// below survives.
		PlayMode.Reset();
		var avatar = Player(1001);
		var chest = new GameObject("Chest");
		chest.AddComponent<ObjectOwner>().Owner = 77;
		var other = new GameObject("Other").AddComponent<AvatarComponentBaseInternal>();
		other.AvatarID = 1002;
		var runtime = Run("local h = Space.Host\nh.ExecutingObject.Name = h.GetReference('chest').Owner .. ' ' .. h.GetReference('other').Owner .. ' ' .. h.ExecutingObject.Owner", 0, false);
		runtime.ObjectReferences = new[] { new SGameObjectReference { Name = "chest", Reference = chest }, new SGameObjectReference { Name = "other", Reference = other.gameObject } };
		PlayMode.Run(3);
		// 77 is the chest's ObjectOwner and 1002 is the other avatar's ID. The executing object
		// has neither, so it gives the local Session.AvatarID, 1001.
		Assert.Equal("77 1002 1001", runtime.gameObject.name);
	}

	[Fact]
	public void StoppedScriptRunsNoMoreCallbacks()
	{
		// The delayed callback is 0.1 s away, but stop is called at once. 30 frames later the name
		// is unchanged and Running is false.
		var runtime = Run("local o = Space.Host.ExecutingObject\nSpace.Host.InvokeDelayed(function() o.Name = 'late' end, 0.1)\nfunction stop() Space.Host.Stop() end");
		runtime.CallScriptFunction("stop");
		PlayMode.Run(30);
		Assert.False(runtime.Running);
		Assert.Equal("Lamp", runtime.gameObject.name);
	}

	[Fact]
	public void QuestStepDrivenByTheScriptEndsWhenItsUpdateSaysFinished()
	{
		// QuestStart sets n to 1. The first update makes n 2 and returns 'running'; the second
		// makes it 3 and returns 'finished', which ends the step with true.
		var runtime = Run("n = 0\nfunction QuestStart() n = 1 end\nfunction QuestUpdate() n = n + 1 if n > 2 then return 'finished' end return 'running' end");
		var step = runtime.gameObject.AddComponent<StartableScriptRuntimeBaseInternal>();
		step.LinkedRuntime = runtime;
		step.CheckEveryNFrames = 1;
		bool? done = null;
		step.StartRunning(ok => done = ok);
		PlayMode.RunUntil(() => done != null, 20);
		Assert.True(done);
	}

	// The index mode: Lua Standard (the default) indexes the API's arrays from 1, C Standard from 0.
	[Fact]
	public void IndexModeSetsWhereTheApisArraysStart()
	{
		// With Lua Standard indexing, Space.Resources[1] is the first of the two resources.
		var runtime = Run("Space.Host.ExecutingObject.Name = Space.Resources[1].Name", 0);
		runtime.Resources = new[] { new SResource { Name = "first" }, new SResource { Name = "second" } };
		PlayMode.Run(3);
		Assert.Equal("first", runtime.gameObject.name);
		runtime = Run("Space.Host.ExecutingObject.Name = Space.Resources[0].Name", 0, false);
		runtime.Resources = new[] { new SResource { Name = "first" }, new SResource { Name = "second" } };
		// C Standard indexing is set before any frame runs, so Space.Resources[0] is now the first
		// resource.
		runtime.Index = IndexingMode.CStandard;
		PlayMode.Run(3);
		Assert.Equal("first", runtime.gameObject.name);
	}
}
