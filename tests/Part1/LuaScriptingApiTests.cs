/*
 * Runs Lua through the scripting runtime on fresh objects and checks what it does. Object names
 * carry the script's results back to the test, while transforms, camera state, post-processing
 * settings and materials are read directly. Script adds a child named Kid before the runtime, and
 * the runtime runs its script on the frames that follow, so fields set on the runtime before those
 * frames are seen. One test logs in and stores a value on the game server started for the tests.
 */
using App;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.StandIn;
using Xunit;

// Lua scripts run by the scripting runtime from its Start, as a region's script object runs them.
[Collection("PlayMode")]
public class LuaScriptingApiTests
{
	static GameObject Script(string lua, string name = "Host")
	{
		var go = new GameObject(name);
		// Gives the object one child, so the script can find it by name and count one child.
		new GameObject("Kid").transform.SetParent(go.transform);
		var rt = Host.Script(go, lua);
		return go;
	}

	static GameObject Camera()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		CameraManager.ResetCamera();
		return cam;
	}

	[Fact]
	public void ScriptReadsItsObjectMovesItAndDoesVectorMaths()
	{
		PlayMode.Reset();
		var go = Script("local o = Space.Host.ExecutingObject; o.WorldPosition = Vector.New(1,2,3); " +
			"o.Name = o.FindInChildren('Kid').Parent.Name .. '|' .. #o.Children .. '|' .. tostring(Quaternion.Euler(0,90,0) * Vector.New(1,0,0)) .. '|' .. #Space.Physics.RayCast(Vector.New(0,0,0), Vector.New(0,0,1), 10)");
		PlayMode.Run(3);
		// Rotating (1,0,0) by 90 degrees about y gives (0,0,-1). The float noise of that rotation
		// is replaced before comparing, and a ray in the empty scene hits nothing.
		Assert.Equal("Host|1|[0, 0, -1]|0", go.name.Replace("5.9604645E-08", "0").Replace("-0.99999994", "-1"));
		Assert.Equal(new Vector3(1, 2, 3), go.transform.position);
	}

	[Fact]
	public void ScriptSubscribesToUpdateTriggerAndMouseDown()
	{
		PlayMode.Reset();
		var go = Script("local o = Space.Host.ExecutingObject; o.SubscribeToEvents(); local n = 0; " +
			"o.OnUpdate(function() n = n + 1 end); o.OnTriggerStart(function(g) o.Name = 'hit ' .. g.Name .. ' after ' .. n end); o.OnMouseDown(function() o.Name = o.Name .. ' click' end)");
		PlayMode.Run(4);
		var other = new GameObject("Ball").AddComponent<SphereCollider>();
		// SendMessage delivers the trigger and mouse-down messages to the object's components
		// directly.
		go.SendMessage("OnTriggerEnter", other);
		go.SendMessage("OnMouseDown");
		PlayMode.Run(1);
		// The pattern needs at least one counted update before the trigger, then the click
		// appended.
		Assert.Matches("^hit Ball after [1-9][0-9]* click$", go.name);
	}

	[Fact]
	public void ScriptLocksTheCameraPlacesItAndReleasesIt()
	{
		PlayMode.Reset();
		var cam = Camera();
		var go = Script("Space.Camera.LockCamera(Space.Host.ExecutingObject); Space.Camera.SetCameraPositionOrientation(Vector.New(1,2,3), Quaternion.Euler(0,90,0))");
		PlayMode.Run(3);
		Assert.True(CameraManager.CurrentCameraType == CameraType.FixedCam);
		Assert.Equal(new Vector3(1, 2, 3), cam.transform.position);
		// CallExecLua runs more Lua in the same runtime after its script.
		go.GetComponent<ScriptingRuntimeBaseInternal>().CallExecLua("Space.Camera.ReleaseCamera()");
		PlayMode.Run(1);
		Assert.False(CameraManager.CurrentCameraType == CameraType.FixedCam);
	}

	[Fact]
	public void ScriptSetsBloomAndVignetteOnTheCamerasPostProfile()
	{
		PlayMode.Reset();
		var cam = Camera();
		// The camera stays inactive until the post-processing parts and the default profile are in
		// place.
		cam.SetActive(false);
		var ppb = cam.AddComponent<PostProcessingBehaviour>();
		cam.AddComponent<GammaFakeLinearBaseInternal>();
		var ctl = cam.AddComponent<PostFXControllerBaseInternal>();
		ctl.DefaultProfile = ScriptableObject.CreateInstance<SpacePostProcessingProfile>();
		cam.SetActive(true);
		Script("Space.PostFX.SetBloom(true, 0.5, 2); Space.PostFX.SetVignette(true, 1, 0, 0, 0.25)");
		PlayMode.Run(3);
		// The third bloom argument becomes the intensity. The vignette's last argument, 0.25,
		// gives intensity 0.75, and its colour arguments 1, 0, 0 give red.
		Assert.Equal(2f, ppb.profile.bloom.settings.bloom.intensity);
		Assert.Equal(0.75f, ppb.profile.vignette.settings.intensity);
		Assert.Equal(Color.red, ppb.profile.vignette.settings.color);
	}

	[Fact]
	public void ScriptStoresAValueOnTheServerThatAnotherScriptReadsBack()
	{
		Host.Login();
		Script("Space.Persistence.SetValue('best', '42')");
		// Thirty frames let the write reach the server before a second script reads it back.
		PlayMode.Run(30);
		var reader = Script("Space.Persistence.UpdateInfo(function() Space.Host.ExecutingObject.Name = Space.Persistence.RetrieveValue('best') end)", "Reader");
		// The reader renames itself in the callback once its info returns, within 300 frames.
		PlayMode.RunUntil(() => reader.name != "Reader", 300);
		Assert.Equal("42", reader.name);
	}

	[Fact]
	public void ScriptReachesInspectorReferencesAndEventsAndMissingOnesGiveNil()
	{
		PlayMode.Reset();
		var door = new GameObject("Door");
		int opened = 0;
		var go = Script("local d = Space.Host.GetReference('door'); d.Active = false; Space.Host.InvokeEvent('open'); " +
			"Space.Host.ExecutingObject.Name = tostring(Space.Host.GetReference('window'))");
		var rt = go.GetComponent<ScriptingRuntimeBaseInternal>();
		// References and events are set after the runtime is added but before any frame runs, and
		// the script still finds them.
		rt.ObjectReferences = new[] { new SGameObjectReference { Name = "door", Reference = door } };
		rt.Events = new[] { new SUnityEvent { Name = "open", Event = new UnityEngine.Events.UnityEvent() } };
		rt.Events[0].Event.AddListener(() => opened++);
		PlayMode.Run(3);
		Assert.False(door.activeSelf);
		Assert.Equal(1, opened);
		// A missing reference reads as nil in Lua.
		Assert.Equal("nil", go.name);
	}

	[Fact]
	public void ScriptEditsItsRenderersMaterial()
	{
		PlayMode.Reset();
		var go = Script("local m = Space.Host.ExecutingObject.Renderer.Material; m.SetFloat('_Glow', 0.5); m.SetColor('_Color', 1, 0, 0, 1); m.SetTextureOffset('_MainTex', 0.25, 0); " +
			"Space.Host.ExecutingObject.Name = m.GetFloat('_Glow') .. '|' .. m.GetColor('_Color').R");
		// The renderer is added before the first frame, so the script finds it.
		var r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("Standard"));
		PlayMode.Run(3);
		Assert.Equal("0.5|1", go.name);
		Assert.Equal(Color.red, r.material.GetColor("_Color"));
	}
}
