/*
 * Provides Unity editor menu commands and a fixed-size welcome window for setting up a project.
 * The menu commands do three jobs: they put a selected object under a new empty parent, they copy
 * input and tag settings from a bundled folder and switch to linear color and deferred rendering,
 * and they build a starter scene. A load hook opens the window on editor start unless a saved
 * preference turns it off. The window reads that same preference and writes it back when its
 * toggle changes. OnGUI loads its assets on first draw, then lays out buttons that call the static
 * commands, and some of those buttons close the window afterwards.
 */
using System;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEditor.SceneManagement;

using Debug = UnityEngine.Debug;

public class EditorPackWindow : EditorWindow
{
	/// <summary>
	/// Copy of the startup preference. ShowWindow sets it, and OnGUI compares it each draw so the
	/// preference is only written when the user changes it.
	/// </summary>
	bool _showOnStartup;

	/// <summary>
	/// A null splash tells OnGUI that the textures, styles and release notes are not loaded yet, so
	/// all of them are loaded together in one block.
	/// </summary>
	Texture2D _splash;
	Texture2D _quickRegionButton;
	Texture2D _quickVehicleButton;
	Texture2D _quickClothingButton;

	GUIStyle _buttonStyle;
	GUIStyle _textStyle;

	string _releaseNotes;
	Vector2 _scroll;

	[MenuItem("GameObject/Create GameObject as Parent")]
	public static void CreateGameObjectAsParent()
	{
		// Is null when nothing is selected, and then the command does nothing.
		var go = Selection.activeGameObject;
		if(go != null)
		{
			var newGo = new GameObject();
			// The new object takes the selection's pose before any reparenting. The parent setter
			// keeps world transforms, so the selected object does not visibly move.
			newGo.transform.position = go.transform.position;

			newGo.transform.rotation = go.transform.rotation;
			newGo.transform.localScale = go.transform.localScale;
			// The new object joins the old parent first and then takes the selection as its child,
			// so the hierarchy gains exactly one level.
			newGo.transform.parent = go.transform.parent;
			go.transform.parent = newGo.transform;

		}
	}

	[MenuItem("Space/Install Editor Pack Settings...")]
	public static void SwapInProjectSettings()
	{
		// Paths are relative to the project root. Passing true overwrites the existing settings
		// files, and File.Copy throws if a source file is missing, which stops the rest of the
		// command.
		File.Copy(Path.Combine(Path.Combine("Assets", "SpacePack"), Path.Combine("ProjectSettings", "InputManager.asset")), Path.Combine("ProjectSettings", "InputManager.asset"), true);
		File.Copy(Path.Combine(Path.Combine("Assets", "SpacePack"), Path.Combine("ProjectSettings", "TagManager.asset")), Path.Combine("ProjectSettings", "TagManager.asset"), true);
		// Makes the editor reload the settings assets that were just replaced on disk.
		AssetDatabase.Refresh();

		PlayerSettings.colorSpace = ColorSpace.Linear;

		// Tier settings come back as a value copy, so every tier must be written back with
		// SetTierSettings for the change to apply. Tier2 and Tier3 below repeat the same steps.
		var tierSettings = UnityEditor.Rendering.EditorGraphicsSettings.GetTierSettings(BuildTargetGroup.Standalone, UnityEngine.Rendering.GraphicsTier.Tier1);
		tierSettings.renderingPath = RenderingPath.DeferredShading;
		UnityEditor.Rendering.EditorGraphicsSettings.SetTierSettings(BuildTargetGroup.Standalone, UnityEngine.Rendering.GraphicsTier.Tier1, tierSettings);

		var tierSettings2 = UnityEditor.Rendering.EditorGraphicsSettings.GetTierSettings(BuildTargetGroup.Standalone, UnityEngine.Rendering.GraphicsTier.Tier2);
		tierSettings2.renderingPath = RenderingPath.DeferredShading;
		UnityEditor.Rendering.EditorGraphicsSettings.SetTierSettings(BuildTargetGroup.Standalone, UnityEngine.Rendering.GraphicsTier.Tier2, tierSettings2);

		var tierSettings3 = UnityEditor.Rendering.EditorGraphicsSettings.GetTierSettings(BuildTargetGroup.Standalone, UnityEngine.Rendering.GraphicsTier.Tier3);
		tierSettings3.renderingPath = RenderingPath.DeferredShading;
		UnityEditor.Rendering.EditorGraphicsSettings.SetTierSettings(BuildTargetGroup.Standalone, UnityEngine.Rendering.GraphicsTier.Tier3, tierSettings3);



		EditorUtility.DisplayDialog("Installed", "Control, graphics, layer and lighting settings have been installed!", "OK");
	}

	[MenuItem("File/New Teldevik Scene", false, 0)]
	public static void CreateBlankRegion()
	{
		// Returns false if the user cancels the save prompt, and then no new scene is created.
		if(EditorSceneManager.SaveCurrentModifiedScenesIfUserWantsTo())
		{
			EditorSceneManager.NewScene(NewSceneSetup.EmptyScene, NewSceneMode.Single);
			var floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
			floor.transform.position = Vector3.zero;
			floor.transform.rotation = Quaternion.identity;
			// A 100 by 1 by 100 cube centred at the origin has its top face at y = 0.5.
			floor.transform.localScale = new Vector3(100.0f, 1,100.0f);
			floor.isStatic = true;
			// Runs another command by its menu path.
			EditorApplication.ExecuteMenuItem("GameObject/Create Other/Landmark (at Zero)");

			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			// In Flat mode only the sky color lights the scene. The equator and ground colors
			// matter only if the mode is later switched to Trilight.
			RenderSettings.ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1.0f);
			RenderSettings.ambientEquatorColor = new Color(0.321f, 0.365f, 0.397f, 1.0f);
			RenderSettings.ambientGroundColor = new Color(0.047f, 0.047f, 0.047f, 1.0f);
			var col = new Color32(0xFF, 0xF4, 0xD6, 0xFF);
			var lightSun = new GameObject("Sun");
			// Pitches the sun 30 degrees downward and turns it 33 degrees about the vertical axis.
			lightSun.transform.eulerAngles = new Vector3(30, -33, 0);
			var light = lightSun.AddComponent<Light>();
			light.type = LightType.Directional;
			light.intensity = 1;
			light.color = col;
			light.shadows = LightShadows.Soft;
			RenderSettings.sun = light;

            // With OnDemand, lighting is baked only when it is requested, not continuously while
            // editing.
            Lightmapping.giWorkflowMode = Lightmapping.GIWorkflowMode.OnDemand;
			EditorApplication.ExecuteMenuItem("Space/Scene Settings");
			SmartLightingWindow.Init();
		}
	}

	[InitializeOnLoadMethod]
	public static void Startup()
	{
		// Defaults to true, so the window opens on every load until the user clears the toggle.
		if(EditorPrefs.GetBool("valvivik.editor.startupwindow", true))
		{
			ShowWindow();
		}
	}

	[MenuItem("Space/About Editor Pack")]
	public static void ShowWindow()
	{
		// Opens a utility window and focuses it, reusing any open instance. Equal min and max
		// sizes fix it at 480 by 630.
		var window = EditorWindow.GetWindow<EditorPackWindow>(true, "Teldevik Editor Pack", true);
		window.minSize = new Vector2(480, 630);
		window.maxSize = new Vector2(480, 630);
		window.titleContent = new GUIContent("Teldevik Editor Pack");
		// Set after GetWindow because a reused instance may hold a stale value.
		window._showOnStartup = EditorPrefs.GetBool("valvivik.editor.startupwindow", true);
	}

	public void OnGUI()
	{
		if(_splash == null)
		{
			_splash = EditorGUIUtility.Load("Teldevik/Splash.psd") as Texture2D;
			_quickRegionButton = EditorGUIUtility.Load("Teldevik/QuickStartRegion.jpg") as Texture2D;
			_quickVehicleButton = EditorGUIUtility.Load("Teldevik/QuickStartVehicle.jpg") as Texture2D;
			_quickClothingButton = EditorGUIUtility.Load("Teldevik/QuickStartClothing.jpg") as Texture2D;

			// File.ReadAllText throws if the release notes file is missing.
			_releaseNotes = File.ReadAllText(Path.Combine("Assets", Path.Combine("Editor Default Resources", Path.Combine("Teldevik", "ReleaseNotes.txt"))));
			
			_buttonStyle = new GUIStyle(GUI.skin.button);
			_buttonStyle.richText = true;
			_buttonStyle.padding = new RectOffset(6, 6, 6, 6);
			_buttonStyle.imagePosition = ImagePosition.ImageAbove;
			_textStyle = new GUIStyle(EditorStyles.wordWrappedLabel);
			_textStyle.richText = true;
			_textStyle.fontSize = 12;
		}

		GUILayout.BeginVertical();
		{
			// DrawTexture with an absolute Rect takes no layout space, so 181 pixels are reserved
			// here to stop the controls below from drawing over the splash.
			GUILayout.Space(181);

			GUI.DrawTexture(new Rect(0, 0, 480, 181), _splash);

			GUILayout.Space(3);

			GUILayout.BeginVertical(GUI.skin.box);
			{
				GUILayout.BeginHorizontal();
				{
					if(GUILayout.Button("<b>Wiki</b>\nRead our wiki for guides!", _buttonStyle, GUILayout.ExpandWidth(true)))
					{
						Application.OpenURL("https://wiki.editorpack.example");
					}
					if(GUILayout.Button("<b>Tutorial Videos</b>\nCheck out our help videos!", _buttonStyle, GUILayout.ExpandWidth(true)))
					{
						Application.OpenURL("https://www.youtube.com/channel/CHANNEL_ID/playlists");
					}
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				{
					if(GUILayout.Button("<b>Install Editor Pack</b>\nSetup keyboard and graphics settings", _buttonStyle, GUILayout.ExpandWidth(true)))
					{
						SwapInProjectSettings();
					}
					if(GUILayout.Button("<b>Login to Editor</b>\nLogin to be able to upload content", _buttonStyle, GUILayout.ExpandWidth(true)))
					{
						CreatorSettings.UploadSettings();
					}
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			{
				GUILayout.Label("Quick start projects", EditorStyles.label);

				GUILayout.BeginHorizontal();
				{
					GUILayout.FlexibleSpace();

					if(GUILayout.Button(new GUIContent("<b>Create a region</b>\nCreate a blank new region", _quickRegionButton, "Creates a new blank template region"), _buttonStyle, GUILayout.ExpandWidth(true)))
					{
						CreateBlankRegion();
						Close();
					}

					GUILayout.Space(3);

					if(GUILayout.Button(new GUIContent("<b>Vehicle Quickstart</b>\nOpen vehicle quickstart", _quickVehicleButton, "Opens the quickstart vehicle scene"), _buttonStyle, GUILayout.ExpandWidth(true)))
					{
						// The vehicle scene opens and the window closes only if the user does not
						// cancel the save prompt.
						if(EditorSceneManager.SaveCurrentModifiedScenesIfUserWantsTo())
						{
							EditorSceneManager.OpenScene("Assets/Sample Art/Quickstart Vehicle.unity");
							Close();
						}
					}

					GUILayout.Space(3);

					if(GUILayout.Button(new GUIContent("<b>Import Clothing</b>\nQuickstart clothing tool", _quickClothingButton, "Opens the clothing import tool"), _buttonStyle, GUILayout.ExpandWidth(true)))
					{
						QuickClothingWindow.Init();
						Close();
					}

					GUILayout.FlexibleSpace();
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();
			
			GUILayout.Space(3);

			// The scroll offset is stored in a field so it survives between repaints.
			_scroll = GUILayout.BeginScrollView(_scroll);
			GUILayout.Label(_releaseNotes, _textStyle);
			GUILayout.EndScrollView();

			// Pushes the support buttons and the toggle to the bottom of the fixed-height window.
			GUILayout.FlexibleSpace();

			GUILayout.Label("Need support?", EditorStyles.boldLabel);
			GUILayout.BeginHorizontal();
			{
				if(GUILayout.Button("<b>Forums</b>\nDiscuss with other creators", _buttonStyle, GUILayout.ExpandWidth(true)))
				{
					Application.OpenURL("https://forum.editorpack.example");
				}
				if(GUILayout.Button("<b>Email</b>\nSend us an email", _buttonStyle, GUILayout.ExpandWidth(true)))
				{
					Application.OpenURL("mailto:contact@editorpack.example");
				}
				if(GUILayout.Button("<b>Skype Group</b>\nJoin our learners group", _buttonStyle, GUILayout.ExpandWidth(true)))
				{
					Application.OpenURL("https://join.skype.com/INVITE_CODE");
				}
			}
			GUILayout.EndHorizontal();

			// The old value is kept so the preference is written only when the toggle changes, not
			// on every repaint.
			var originalShowOnStart = _showOnStartup;
			_showOnStartup = GUILayout.Toggle(_showOnStartup, "Show this screen on startup");

			if(_showOnStartup != originalShowOnStart)
			{
				EditorPrefs.SetBool("valvivik.editor.startupwindow", _showOnStartup);
			}
		}
		GUILayout.EndVertical();
	}
}
