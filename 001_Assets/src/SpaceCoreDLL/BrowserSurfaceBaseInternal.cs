using System;
using UnityEngine;
using ValviVik.Teldevik.Utility;
using UnityEngine.SceneManagement;
using ValviVik.Teldevik;
using Ionic.Zip;
using UnityEngine.Networking;
using Random = UnityEngine.Random;
using UISystem = ValviVik.Teldevik.Utility.UISystem;
#if UNITY_EDITOR
using UnityEditor.Search;
#endif
using UnityEngine.Video;
 [AddComponentMenu("")] public class BrowserSurfaceBaseInternal : BaseScript
{
	public enum BrowserSurfaceType
	{
		Renderer = 0,
		UIImage = 1,
	}

	[HeaderAttribute("Rendering Options")]
	[Comment("This feature only works in the desktop player.\nDoes not preview in the editor.", size: 40)]
	public BrowserSurfaceType Type;

	[HeaderAttribute("Page Start")]
	public string URL;
	public Color BackgroundColor;
	
	[HeaderAttribute("Networking")]
	public bool Networked;
	public bool OnlyRegionOwner;
	
	[HeaderAttribute("Ownership")]
	public int Owner;

	[HeaderAttribute("Size")]
	public int Width = 1024;
	public int Height = 768;

	[HeaderAttribute("Pixel Scaling")]
	public float Zoom = 1;

	private readonly System.Collections.Generic.List<string> _history = new System.Collections.Generic.List<string>();
	private int _at = -1;

	// The page shows through the project's simple web view (ScreenPage, DynUI markup) on this object.
	public void Awake()
	{
		SubscribeToNetworkMessages();
	}

	public void Start()
	{
		if (GlobalSettings.EnabledBrowserSurface && !string.IsNullOrEmpty(URL)) {
			Open(URL, false);
		}
	}

	private string ID
	{
		get { return gameObject.name + transform.position; }
	}

	private void Open(string url, bool share)
	{
		_history.RemoveRange(_at + 1, _history.Count - _at - 1);
		_history.Add(url);
		_at = _history.Count - 1;
		Load();
		if (share && Networked && (!OnlyRegionOwner || Owner == (int)Session.AvatarID)) {
			SendMessageToAllClients("browsersurface", new System.Collections.Generic.Dictionary<object, object> { { 0, url }, { 1, ID } });
		}
	}

	private void Load()
	{
		URL = _history[_at];
		App.AssetLoader.DownloadText(URL, delegate (string text) {
			ScreenPage page = GetComponent<ScreenPage>() ?? gameObject.AddComponent<ScreenPage>();
			page.CopyWebpage(text);
		});
	}

	public override void OnRecieveMessage(string messagename, System.Collections.Generic.IDictionary<object, object> message)
	{
		if (messagename == "browsersurface" && Networked && (string)message[(object)1] == ID) {
			Open((string)message[(object)0], false);
		}
	}

	public void SetURL(string url) {
		Open(url, true);
	}

	public void SetNetworked(bool on) {
		Networked = on;
	}

	public void Reload() {
		if (_at >= 0) {
			Load();
		}
	}

	public void Back() {
		if (_at > 0) {
			_at--;
			Load();
		}
	}

	public void Forward() {
		if (_at < _history.Count - 1) {
			_at++;
			Load();
		}
	}

	public void TakeOwnership()
	{
		Owner = (int)Session.AvatarID;
	}

	public void ScrollUp(int pixels)
	{
		
	}

	public void ScrollDown(int pixels)
	{
		
	}
}
