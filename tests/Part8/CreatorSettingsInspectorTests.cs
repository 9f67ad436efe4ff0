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
		var settings = ScriptableObject.CreateInstance<CreatorSettings>();
		var inspector = Editor.CreateEditor(settings);
		void Pass() => GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Pass();
		GuiInput.FocusField(0);
		GuiInput.Type("ann@example.org");
		Pass();
		GuiInput.FocusField(1);
		GuiInput.Type("wrong");
		Pass();
		using (CuratorStatusWindowTests.Curator("{\"message\":\"Wrong password\",\"key\":\"\"}", "/api/login"))
		{
			Assert.True(GuiInput.ClickButton("Login"));
			Pass();
		}
		Assert.Contains(GUI.Drawn, c => c.Text == "Wrong password");
		Assert.True(string.IsNullOrEmpty(settings.CuratorAPIKey));

		using (CuratorStatusWindowTests.Curator("{\"key\":\"KEY7\",\"eula\":false,\"id\":42}", "/api/login"))
		{
			Assert.True(GuiInput.ClickButton("Login"));
			Pass();
		}
		Assert.Equal(("KEY7", ""), (settings.CuratorAPIKey, settings.Password));
		GuiInput.FocusField(0);
		GuiInput.Type("Ann Smith");
		Pass();
		GuiInput.FocusField(2);
		GuiInput.Type("1 High Street");
		Pass();
		Assert.True(GuiInput.ClickButton(""));
		Pass();
		using (CuratorStatusWindowTests.Curator("{}", "/api/1/KEY7/set/eula"))
		{
			Assert.True(GuiInput.ClickButton("I Accept"));
			Pass();
		}
		Assert.True(settings.IsSetEULA);
		Assert.Contains(GUI.Drawn, c => c.Text == "Key is valid. Creator ID 00000042");
	}

	[Fact]
	public void CheckReportsAnExpiredKeyAndLogoutForgetsIt()
	{
		PlayMode.Reset();
		var settings = ScriptableObject.CreateInstance<CreatorSettings>();
		(settings.CuratorAPIKey, settings.IsSetEULA) = ("KEY8", true);
		var inspector = Editor.CreateEditor(settings);
		void Pass() => GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Pass();
		using (CuratorStatusWindowTests.Curator("{\"message\":[\"Key expired\",\"Log in again\"]}", "/api/1/KEY8/status"))
		{
			Assert.True(GuiInput.ClickButton("Check"));
			Pass();
		}
		Pass();
		Assert.Contains(GUI.Drawn, c => c.Text == "Key expired Log in again");
		Assert.True(GuiInput.ClickButton("Logout"));
		Pass();
		Assert.Equal("", settings.CuratorAPIKey);
		Assert.Contains(GUI.Drawn, c => c.Text == "Login");
	}
}
