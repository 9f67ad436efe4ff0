using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

// Does the host's part for the tests: PlayerPrefs in a file of their own, and the game server's stand-in on this machine.
static class Host
{
	static string _server;

	/// <summary>
	/// Runs when the test assembly loads, before any test can touch PlayerPrefs. The process id in
	/// the file name keeps two test runs at once from sharing one file.
	/// </summary>
	[ModuleInitializer]
	internal static void Init()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "tests-playerprefs-" + Environment.ProcessId + ".txt"));
	}

	// A fresh play mode with the client pointed at the stand-in server.
	public static void Connect()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		App.AppBootstrap.BaseUrl = Server + "/worldapi";
		App.AppBootstrap.AssetUrl = Server + "/assets";
	}

	// Logs in as the stand-in server's tester through the program's own login call, with a fresh play mode.
	public static void Login()
	{
		Connect();
		bool done = false;
		// Both the success and the error callback end the wait, so a failed login does not fail
		// here.
		Session.LoginLastVisited(() => done = true, e => done = true, "tester", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 300);
	}

	// The local player as the avatar component's Start builds it (character, avatar, controller, animator), and the main
	// camera that follows it.
	public static (UnityEngine.GameObject, AvatarComponentBaseInternal) PlayerWithCamera()
	{
		// The MainCamera tag is what Camera.main looks up.
		var cam = new UnityEngine.GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<UnityEngine.Camera>();
		cam.AddComponent<Cinemachine.CinemachineBrain>();
		var (playerChar, component) = Player();
		component.Animator = component.gameObject.AddComponent<AvatarAnimatorBaseInternal>();
		return (playerChar, component);
	}

	// The local player: its character (controller and movement) with the avatar under it, registered with the world.
	public static (UnityEngine.GameObject, AvatarComponentBaseInternal) Player(uint avatarId = 0)
	{
		var playerChar = new UnityEngine.GameObject("PlayerChar");
		playerChar.AddComponent<UnityEngine.CharacterController>();
		var avatar = new UnityEngine.GameObject("Player Avatar");
		avatar.transform.SetParent(playerChar.transform);
		var component = avatar.AddComponent<AvatarComponentBaseInternal>();
		component.AvatarID = avatarId;
		component.Controller = playerChar.AddComponent<AvatarControllerBaseInternal>();
		App.WorldManager.RegisterPlayer(playerChar);
		return (playerChar, component);
	}

	// A scripting runtime on the object as the scene sets it up: its script and references, no libraries, resources or events.
	public static ScriptingRuntimeBaseInternal Script(UnityEngine.GameObject go, string lua, params SGameObjectReference[] references)
	{
		var runtime = go.AddComponent<ScriptingRuntimeBaseInternal>();
		runtime.ScriptContents = lua;
		// Empty arrays rather than null, as Unity's serialiser leaves the array fields of a scene
		// object.
		runtime.ScriptLibraries = new UnityEngine.TextAsset[0];
		runtime.Resources = new SResource[0];
		runtime.Events = new SUnityEvent[0];
		runtime.ObjectReferences = references;
		return runtime;
	}

	public static int FreePort()
	{
		// Port 0 makes the OS pick a free loopback port. The probe is stopped again so the server
		// can bind that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// The stand-in server's base address (http://127.0.0.1:port), started once for all tests.
	public static string Server
	{
		get
		{
			// Started on the first read only. Every later test reuses the same server and port.
			if (_server == null)
			{
				int port = FreePort();
				WorldServer.Program.Start(port);
				_server = "http://127.0.0.1:" + port;
			}
			return _server;
		}
	}
}
