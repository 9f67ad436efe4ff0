// The short example that does the Unity editor's play-mode part and no more: it creates the start object
// (BootstrapBaseInternal on a GameObject), runs frames, types into the dev login form and clicks its Login button
// through IMGUI input, as a person would, and prints the log.
using System;
using UnityEngine;
using UnityEngine.StandIn;

static class Program
{
    static int Main(string[] args)
    {
        string server = "http://127.0.0.1:6006", user = "", password = "";
        int frames = 900;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--server": server = args[i + 1].TrimEnd('/'); break;
                case "--user": user = args[i + 1]; break;
                case "--password": password = args[i + 1]; break;
                case "--frames": frames = int.Parse(args[i + 1]); break;
            }
        }
        // What the dev login form's Awake reads: the user, the password and the server's addresses.
        PlayerPrefs.SetString("Username", user);
        PlayerPrefs.SetString("Password", password);
        PlayerPrefs.SetString("DBAddress", server + "/worldapi");
        PlayerPrefs.SetString("AssetAddress", server + "/assets");

        // Frames follow the clock, so that the server's answers arrive in the frames the client waits.
        PlayMode.Pace = true;
        Prefabs.Register();
        // A new scene's camera, then the start object.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var start = new GameObject("Bootstrap");
        start.AddComponent<BootstrapBaseInternal>();
        PlayMode.Run(3);
        Console.WriteLine("[Player] clicking Login as " + (user == "" ? "(no user)" : user));
        GuiInput.ClickButton("Login");
        PlayMode.Run(frames);
        PlayMode.Quit();
        return 0;
    }
}
