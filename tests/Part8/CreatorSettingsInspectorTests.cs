/*
 * Drives the curator settings inspector through simulated GUI passes. Each Pass redraws the
 * inspector, so typing and clicks take effect only on the pass after them. The tests cover a
 * failed and a good login, accepting the terms, and giving up on a silent server. They also cover
 * Check on an unknown and a valid key, and Logout.
 */
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class CreatorSettingsInspectorTests
{
	[Fact]
	public void InspectorLogsInToTheCuratorAndAcceptsTheEula()
	{
		PlayMode.Reset();
		var settings = CuratorStatusWindowTests.Curator("");
		var inspector = Editor.CreateEditor(settings);
		// One GUI pass, so that focus, typed text and clicks are read by the inspector.
		void Pass() => GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Pass();
		GuiInput.FocusField(0);
		GuiInput.Type("ann@example.org");
		Pass();
		GuiInput.FocusField(1);
		GuiInput.Type("wrong");
		Pass();
		Assert.True(GuiInput.ClickButton("Login"));
		Pass();
		Assert.Contains(GUI.Drawn, c => c.Text == "Invalid username or password.");
		Assert.True(string.IsNullOrEmpty(settings.CuratorAPIKey));

		GuiInput.FocusField(1);
		// Five backspaces erase the five letters of "wrong" before the new password is typed.
		GuiInput.Type("\b\b\b\b\btables");
		Pass();
		Assert.True(GuiInput.ClickButton("Login"));
		Pass();
		// A good login stores the key and empties the password field.
		Assert.Equal(("ANN42KEY", ""), (settings.CuratorAPIKey, settings.Password));
		GuiInput.FocusField(0);
		GuiInput.Type("Ann Smith");
		Pass();
		GuiInput.FocusField(2);
		GuiInput.Type("1 High Street");
		Pass();
		Assert.True(GuiInput.ClickButton(""));
		Pass();
		Assert.True(GuiInput.ClickButton("I Accept"));
		Pass();
		Assert.True(settings.IsSetEULA);
		Assert.Contains(GUI.Drawn, c => c.Text == "Key is valid. Creator ID 00000042");
	}

	[Fact]
	public void LoginGivesUpOnACuratorThatDoesNotAnswer()
	{
		PlayMode.Reset();
		var settings = CuratorStatusWindowTests.Curator("");
		// Port 0 lets the system pick a free port, which the address below reads back.
		var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);   // takes the connection and never answers
		silent.Start();
		EditorPrefs.SetString("CuratorAddress", "http://localhost:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/");
		settings.UsernameOrEmail = "ann@example.org";
		settings.Password = "tables";
		var inspector = Editor.CreateEditor(settings);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.True(GuiInput.ClickButton("Login"));
		// The pass runs on another task with a 30000 ms limit, so a login that hangs fails the
		// test instead of blocking the run.
		bool finished = System.Threading.Tasks.Task.Run(() => GuiInput.RunPass(() => inspector.OnInspectorGUI())).Wait(30000);
		silent.Stop();
		Assert.True(finished);
		Assert.True(string.IsNullOrEmpty(settings.CuratorAPIKey));
	}

	[Fact]
	public void CheckRefusesAnUnknownKeyReportsAValidOneAndLogoutForgetsIt()
	{
		PlayMode.Reset();
		var settings = CuratorStatusWindowTests.Curator("NOSUCHKEY");
		settings.IsSetEULA = true;
		var inspector = Editor.CreateEditor(settings);
		void Pass() => GuiInput.RunPass(() => inspector.OnInspectorGUI());
		// Both keys run through the same Check step and must each draw their own message.
		foreach (var (key, message) in new[] { ("NOSUCHKEY", "Unknown API key."), ("ANN42KEY", "Key is valid. Creator ID 00000042") })
		{
			settings.CuratorAPIKey = key;
			Pass();
			Assert.True(GuiInput.ClickButton("Check"));
			Pass();
			Assert.Contains(GUI.Drawn, c => c.Text == message);
		}
		Assert.True(GuiInput.ClickButton("Logout"));
		Pass();
		// Logout leaves an empty key, and the Login button is drawn again.
		Assert.Equal("", settings.CuratorAPIKey);
		Assert.Contains(GUI.Drawn, c => c.Text == "Login");
	}
}
