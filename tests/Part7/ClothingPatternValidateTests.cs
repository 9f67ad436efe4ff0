/*
 * For each case, the test saves a CreatorSettings asset with an API key and builds a clothing
 * pattern good. It saves the good as a prefab and opens an inspector on it. The inspector is drawn
 * around each button click, and then the log is searched for the dialog line giving the expected
 * refusal reason.
 */
using space.ValviVik;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A clothing pattern good is checked on Automatic Submission: it needs some texture or shader of its own, then the item it belongs to.
[Collection("PlayMode")]
public class ClothingPatternValidateTests
{
	[Fact]
	public void SubmissionRefusesAPatternWithNothingOfItsOwnOrNoItem()
	{
		PlayMode.Reset();
		var creator = ScriptableObject.CreateInstance<CreatorSettings>();
		creator.CuratorAPIKey = "KEY7";
		AssetDatabase.CreateAsset(creator, "Assets/Editor Default Resources/Space Upload Settings.asset");
		// An empty shader path gives "Missing any distinguishing features". A shader path with no
		// item ID gives "Missing item ID".
		foreach (var (shader, reason) in new[] { ("", "Missing any distinguishing features"), ("Custom/Denim", "Missing item ID") })
		{
			// The reason's length keeps the two prefab names apart: 35 characters gives Pattern35,
			// and 15 gives Pattern15.
			var go = new GameObject("Pattern" + reason.Length);
			go.AddComponent<ClothingExtraPatternBaseInternal>().ShaderPath = shader;
			var good = go.AddComponent<VirtualGoodBaseInternal>();
			(good.Type, good.Category, good.DeveloperName) = (ContentType.Clothing, "Clothes/Shirts", "Ann");
			good.Description = new VirtualGoodDescription { Name = go.name, Brand = "Ann Designs" };
			System.IO.Directory.CreateDirectory("Assets/Part7");
			var inspector = Editor.CreateEditor(PrefabUtility.CreatePrefab("Assets/Part7/" + go.name + ".prefab", go, ReplacePrefabOptions.Default).GetComponent<VirtualGoodBaseInternal>());
			foreach (var button in new[] { "Upload", "Automatic Submission\n(Uploads and submits the item to Curator)" })
			{
				// The pass before the click draws the button so that ClickButton can find it. The
				// pass after lets the inspector act on the click.
				GuiInput.RunPass(() => inspector.OnInspectorGUI());
				Assert.True(GuiInput.ClickButton(button));
				GuiInput.RunPass(() => inspector.OnInspectorGUI());
			}
			// The reason must be followed by a newline right after the dialog prefix, so a longer
			// reason that only starts the same way does not match.
			Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("[dialog] Unable to upload: " + reason + "\n"));
		}
	}
}
