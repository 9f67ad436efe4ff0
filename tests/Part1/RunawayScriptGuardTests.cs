/*
 * Creates the guard, sets MaxCycles to 200 and attaches it to a MoonSharp Script as its debugger.
 * An endless loop must throw TimeoutException. After ResetCounter, a loop summing 1 to 4 must
 * return 10, showing that the count from the first run no longer applies.
 */
using System;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Debugging;
using Xunit;

public class RunawayScriptGuardTests
{
	// CycleLimitDebugger is internal and the build makes no InternalsVisibleTo attribute: reach it by reflection.
	[Fact]
	public void EndlessLoopIsStoppedAfterMaxCyclesAndResetLetsTheNextRunGo()
	{
		var type = typeof(ExternalComponentBaseInternal).Assembly.GetType("App.CycleLimitDebugger");
		var guard = (IDebugger)Activator.CreateInstance(type);
		type.GetField("MaxCycles").SetValue(guard, 200);
		var script = new Script();
		script.AttachDebugger(guard);
		Assert.Throws<TimeoutException>(() => script.DoString("while true do end"));
		type.GetMethod("ResetCounter").Invoke(guard, null);
		Assert.Equal(10.0, script.DoString("local s = 0 for i = 1, 4 do s = s + i end return s").Number);
	}
}
