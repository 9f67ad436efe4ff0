using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
 [AddComponentMenu("")] public class StreamedTextureBaseInternal : BaseScript
{
	private bool _authorized;
	private bool _requested;
	private bool _running;
	
	public int TargetFPS = 10; //FPS
	public int TargetQuality = 10; //Percent

	private float _lastSendTime;
	private List<SWTuple<int,float>> Speakers = new List<SWTuple<int, float>>();



	private Dictionary<int, UnityEngine.UI.RawImage> UITemplate = new Dictionary<int, UnityEngine.UI.RawImage>();
	
	public bool LockToOwner = true;

	public WebcamSurfaceType DisplayType;
	public StreamedTextureSurfaceType CaptureType;
	private StreamedTextureSurfaceType _realCaptureType;

	public RenderTexture RenderTexture;

	[HeaderAttribute("Mesh Renderer Mode")]
	public Renderer Renderer;

	[HeaderAttribute("RawImage (UI Mode)")]
	public GameObject RawImageTemplate;

	private Texture2D Texture;

	private int ActiveIdx;
	private string _id;
	
	public virtual void Awake()
	{
		SubscribeToNetworkMessages();
	}

	
	private string ID
	{
		get
		{
			if (_id != null) {
				return _id;
			}
			if (ObjectDatabase.Instance != null) {
				if (ObjectDatabase.Instance.ContainsObject(this.gameObject)) {
					_id = ObjectDatabase.Instance[this.gameObject];
					return _id;
				}
			}
			_id = this.gameObject.transform.position.ToString();
			return _id;
		}
	}

	private Texture2D _backBuffer;
	private Texture2D _wctT;
	
	public Texture2D DesktopOutput;

	// Use this for initialization
	public void Start()
	{
		_realCaptureType = CaptureType;
		if (DisplayType == WebcamSurfaceType.MeshRenderer) {
			Texture = new Texture2D(2,2, TextureFormat.RGB24, false);
			
			if (Renderer == null) {
				Renderer = GetComponent<Renderer>();
			}

			if (Renderer != null)
			{
				Renderer.material.mainTexture = this.Texture;
			}
		}
	}

	public void StartCapture()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			
				
		} else {
			App.HintManager.ShowNotice("Unsupported", "Streamed captures are unsupported on this platform.", Constants.NoticeType.Info);
		}
	}

	public void StopCapture()
	{
		_running = false;
	}

	public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
	{
		if (!this.enabled) {
			return;
		}
		if (messagename == "streamtex") {
			byte[] data = (byte[]) message[(object) 0];
			int idx = (int) message[(object) 1];
			string id = null;
			if (message.ContainsKey((object)2))
			{
				id = (string)message[(object)2];
			}
			if (id != ID)
			{
				return;
			}
			for (int sp=0;sp<Speakers.Count;sp++) {
				var item = Speakers[sp];
				if (item.Item1 == idx) {
					Speakers[sp] = new SWTuple<int, float>(idx , Time.time); //Update time.
				}
			}

			if (DisplayType == WebcamSurfaceType.MeshRenderer) {
				//Mesh Mode
				if (Texture != null)
				{
					if (_backBuffer == null)
					{
						_backBuffer = new Texture2D(16, 16, TextureFormat.BGRA32, false, false);
					}

					if (_backBuffer != null)
					{
						bool success = _backBuffer.LoadImage(data, true);
						if (_backBuffer.width > 32)
						{
							bool s = Texture.LoadImage(data, true);
						}
						else
						{
							Debug.Log("Got corrupt JPG data block for streamed texture");
						}
					}
				}
			} else if (DisplayType == WebcamSurfaceType.RawImage) {
				if (UITemplate.ContainsKey(idx)) {
					bool ok = ((Texture2D)UITemplate[idx].texture).LoadImage(data, true);
				} else {
					//Make new
					GameObject go = Instantiate(RawImageTemplate);
					go.transform.SetParent(RawImageTemplate.transform.parent);
					go.SetActive(true);

					UnityEngine.UI.RawImage img = go.GetComponent<UnityEngine.UI.RawImage>();
					if (img != null) {
						img.texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
						UITemplate[idx] = img;
					} else {
						enabled = false;
						Debug.LogError("Missing template for RawImage mode StreamedTextureSurface");
					}
				}
			}
		}
	}

	public void Update()
	{
		if (_realCaptureType == StreamedTextureSurfaceType.Desktop) {
			UpdateDesktop();
		} else {
			UpdateTexture();
		}
	}
	public void UpdateTexture()
	{
		//Find actual user to display
		if (Speakers.Any(a=>a.Item2 < Time.time - 10)) //Timeout
		{
			int removed = Speakers.RemoveAll((a) => a.Item2 < Time.time - 10);
		}

		//Box frame
		if (Speakers.Count > 0)
		{
			int idx = Mathf.FloorToInt(Time.time*0.35f)%Speakers.Count;
			ActiveIdx = idx;
		}
		
		if (_running)
		{
			if (LockToOwner) {
				if (!Session.isInRegionWithHold()) {
					return;
				}
			}

			if (RenderTexture != null)
			{
				if (_wctT == null)
				{
					_wctT = new Texture2D(RenderTexture.width, RenderTexture.height, TextureFormat.BGRA32, false, false);
				}

				if (_wctT != null)
				{
					if (_lastSendTime < Time.time - (1.0f) / (float) TargetFPS)
					{
						_lastSendTime = Time.time;
						Color32[] pixels = Client.GetPixels(RenderTexture);

						_wctT.SetPixels32(pixels);
						_wctT.Apply(false, false);

						//Compress
						int quality = 25;

						byte[] data = _wctT.EncodeToJPG(quality);
						SendMessageToAllClients("streamtex", new Dictionary<object, object>()
							{{0, data}, {1, (int) Session.AvatarID}, {2, ID}});
					}
				}
			}
		}
	}
	
	private Color32[] _colorDest;
	private Color32[] _colorTmp;
	
	void OnPostRender()
	{
		
	}

	public void OnDisable()
	{
		
	}
	public void UpdateDesktop()
	{
		
	}

}
