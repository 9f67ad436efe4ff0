using space.ValviVik;
using UnityEditor;
using UnityEditor.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A virtual good added to an object in the editor fills its listing's credits from the creator's upload settings, once.
[Collection("PlayMode")]
public class VirtualGoodListingTests
{
	[Fact]
	public void NewListingTakesBrandDeveloperAndCopyrightFromTheCreatorSettingsButKeepsWhatIsSet()
	{
		PlayMode.Reset();
		Answers.Dialog = false;
		Menu.Run("Space/Upload Settings");
		var settings = CreatorSettings.Stored;
		string business = settings.Business, realName = settings.RealName;
		settings.Business = "Lumo Works";
		settings.RealName = "Tess Ter";
		try
		{
			var lamp = new GameObject("Lamp").AddComponent<VirtualGoodBaseInternal>();
			// Asserted right after AddComponent with no frame run, so the credits are filled while
			// the component is being added.
			Assert.Equal("Lumo Works", lamp.Description.Brand);
			Assert.Equal("Tess Ter", lamp.DeveloperName);
			Assert.Equal("©" + System.DateTime.Now.Year + " Lumo Works", lamp.Copyright);

			var go = new GameObject("Chair");
			// AddComponent on an inactive object defers Awake and OnEnable until SetActive(true),
			// so the values below are in place first.
			go.SetActive(false);
			var chair = go.AddComponent<VirtualGoodBaseInternal>();
			chair.DeveloperName = "Studio B";
			chair.Description = new VirtualGoodDescription { Name = "Chair" };
			go.SetActive(true);
			Assert.Equal("Studio B", chair.DeveloperName);
			Assert.Equal("Chair", chair.Description.Name);
			// The description set here has no brand, and none is filled in from the settings.
			Assert.Null(chair.Description.Brand);
		}
		finally
		{
			// Restored in finally, so CreatorSettings.Stored keeps its earlier values even when an
			// assertion fails.
			settings.Business = business;
			settings.RealName = realName;
		}
	}
}
