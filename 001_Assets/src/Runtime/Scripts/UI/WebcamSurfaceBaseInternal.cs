/*
 * Captures the local webcam, shrinks each frame to 240x150, encodes it as JPG and sends it to all
 * clients. Webcam blocks received from others are shown on a mesh texture or on one RawImage clone
 * per sender. StartCapture asks for permission through a popup. While running and authorized,
 * Update creates and polls a WebCamTexture, throttled to TargetFPS, and stops it once running is
 * cleared. OnRecieveMessage decodes incoming blocks and refreshes the sender's timestamp in the
 * speakers list, which Update expires after 10 seconds and rotates through with ActiveIdx.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using App;


[AddComponentMenu("")]
public class WebcamSurfaceBaseInternal : BaseScript
{
    private bool _authorized = false;
    private bool _requested = false;
    private bool _running = false;
    private WebCamTexture _wct;

    public const int RequestedWidth = 240;
    public const int RequestedHeight = 150;

    [Header("Advanced")]
    [Comment("Editing this value will likely lead to poor performance for clients.", 40, false)]
    public int TargetFPS = 10;

    [Header("Display")]
    public WebcamSurfaceType DisplayType;
    [Header("Mesh Renderer Mode")]
    public Renderer Renderer;
    [Header("RawImage (UI Mode)")]
    public GameObject RawImageTemplate;

    public Texture2D Texture;

    float _lastSendTime = 0;
    /// <summary>
    /// Each entry pairs an avatar id with the time that avatar's last block arrived.
    /// </summary>
    List<SWTuple<int, float>> Speakers = new List<SWTuple<int, float>>(); // avatarid, time

    int ActiveIdx = 0;

    [Header("Permissions")]
    public bool LockToOwner = true;

    /// <summary>
    /// Keyed by sender avatar id, filled on a sender's first block in RawImage mode and reused for
    /// later blocks.
    /// </summary>
    Dictionary<int, RawImage> UITemplate = new Dictionary<int, RawImage>();

    /// <summary>
    /// Scratch texture that incoming JPG data is decoded into first, so its size can be checked
    /// before it reaches the shown Texture.
    /// </summary>
    Texture2D _backBuffer = null;

    /// <summary>
    /// Holds the downsampled frame for JPG encoding; it is created only after the camera delivers
    /// its first frame.
    /// </summary>
    Texture2D _wctT = null;
    Color32[] _colorTmp;
    /// <summary>
    /// Row-major downsample target of 240*150 = 36000 pixels, allocated once.
    /// </summary>
    Color32[] _colorResized = new Color32[RequestedWidth * RequestedHeight];

    float _webCamStartTime;
    bool _waitingForWebCam = false;
    public void Awake()
    {
        SubscribeToNetworkMessages();
    }

    public void Start()
    {
        if (DisplayType == WebcamSurfaceType.MeshRenderer)
        {
            // The 2x2 size is a placeholder, since LoadImage resizes the texture to each received
            // image.
            Texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            if (Renderer == null)
            {
                Renderer = GetComponent<Renderer>();
            }
            if (Renderer != null)
            {
                Renderer.material.mainTexture = Texture;
            }
        }
    }

    public void StartCapture()
    {
        // Standalone platforms skip the support check; all other platforms must pass it or capture
        // never starts.
        if (!PlatformChecks.IsStandalonePlatform())
        {
            if (!PlatformChecks.IsTargetPlatformSupported())
            {
                HintManager.ShowNotice("Webcam unsupported", "Webcams are unsupported on this platform.", Constants.NoticeType.Info);
                return;
            }
        }
        if (!_authorized)
        {
            if (!_requested)
            {
                // Accepting sets both authorized and running. Denying clears authorized and
                // requested, so Update will not capture.
                UIManager.OpenPopup("Allow this region to access your webcam?", "Broadcast Webcam", () => { _authorized = true; _running = true; }, "Deny access", () => { _running = true; _authorized = false; _requested = false; });
            }
        }
        else
        {
            _running = true;
        }
    }
    public void StopCapture()
    {
        _running = false;
    }

    public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
    {
        if (!enabled)
            return;

        if (messagename == "webcam")
        {
            // The layout matches what Update sends: key 0 holds the JPG bytes and key 1 the
            // sender's avatar id.
            byte[] data = (byte[])message[0];
            int sender = (int)message[1];
            Debug.Log("Got webcam data block");


            for (int i = 0; i < Speakers.Count; i++)
            {
                var s = Speakers[i];
                if (s.Item1 == sender)
                {
                    // Refreshes the timestamp of a matching sender so it survives the 10-second
                    // expiry in Update.
                    Speakers[i] = new SWTuple<int, float>(sender, Time.time);
                }
            }
            if (DisplayType == WebcamSurfaceType.MeshRenderer)
            {
                if (Texture != null)
                {
                    if (_backBuffer == null)
                    {
                        _backBuffer = new Texture2D(16, 16, TextureFormat.ARGB32, false);
                    }
                    if (_backBuffer != null)
                    {
                        // Data is copied into the shown Texture only if it decodes wider than 32
                        // pixels; otherwise the previous frame stays visible.
                        bool res = _backBuffer.LoadImage(data, true);
                        if (_backBuffer.width > 32)
                        {
                            Texture.LoadImage(data, true);
                            
                        }
                        else
                        {
                            Debug.Log("Got corrupt JPG data block for webcam texture");
                        }
                    }
                }                
            }
            else if (DisplayType == WebcamSurfaceType.RawImage)
            {
                if (UITemplate.ContainsKey(sender))
                {
                    ((Texture2D)UITemplate[sender].texture).LoadImage(data, true);
                }
                else
                {
                    // The clone is placed under the template's parent, beside it, and keeps its
                    // world position.
                    GameObject go = Instantiate(RawImageTemplate);
                    go.transform.SetParent(RawImageTemplate.transform.parent, true);
                    go.SetActive(true);
                    var ri = go.GetComponent<RawImage>();
                    if (ri != null)
                    {
                        ri.texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
                        UITemplate[sender] = ri;
                        ((Texture2D)ri.texture).LoadImage(data, true);
                    }
                    else
                    {
                        // Disabling makes the enabled check at the top return early for every
                        // later message.
                        enabled = false;
                        Debug.LogError("Missing template for RawImage mode WebcamSurface");
                    }
                }
            }
        }
    }
    public void Update()
    {
        if (_wct != null)
        {
            if (!_running)
            {
                _wct.Stop();
                _wct = null;
            }
        }
        // Drops senders not heard from in the last 10 seconds.
        Speakers.RemoveAll(a => a.Item2 < Time.time - 10f);

        if (Speakers.Count > 0)
        {
            // The index advances about every 2.86 seconds. For example, at Time.time 10 with 2
            // speakers: floor(3.5) = 3, and 3 % 2 = 1.
            var aidx = Mathf.FloorToInt(Time.time * 0.35f) % Speakers.Count;
            ActiveIdx = aidx;
        }

        if (_running && _authorized)
        {
            // When the lock is on, only the owner of the space captures and sends.
            if (LockToOwner)
            {
                if (WorldManager.IsLocalAvatarOwner() == false)
                {
                    return;
                }
            }


            if (_wct == null)
            {
                // On the macOS player the camera opens with its default size and frame rate
                // instead of the requested ones.
                if (Application.platform == RuntimePlatform.OSXPlayer)
                {
                    _wct = new WebCamTexture();
                }
                else
                {
                    _wct = new WebCamTexture(RequestedWidth, RequestedHeight, TargetFPS);
                }
                _wct.Play();
            }
            if (_wct != null)
            {

                // The send texture is created on the first frame the camera reports, which starts
                // the initialisation timer.
                if (_wctT == null)
                {
                    if (_wct.isPlaying)
                    {
                        if (_wct.didUpdateThisFrame)
                        {
                            Debug.Log("Starting to record from " + _wct.deviceName + " at " + _wct.width + "x" + _wct.height);
                            _wctT = new Texture2D(RequestedWidth, RequestedHeight, TextureFormat.ARGB32, false);
                            _webCamStartTime = Time.realtimeSinceStartup;
                            _waitingForWebCam = true;
                        }
                        
                    }
                }
                if(_wctT != null)
                {
                    // If the camera has stopped playing while waiting and 30 seconds have passed
                    // since start, the user is told and capture is stopped.
                    if(_wct.isPlaying == false && _waitingForWebCam)
                    {
                        if(_webCamStartTime + 30 < Time.time)
                        {
                            HintManager.ShowNotice("Webcam not responsive", "Your webcam has not initialised within 30 seconds, this may be a compatibility issue.", Constants.NoticeType.Error);
                            StopCapture();
                            return;
                        }
                    }
                    // Throttles sending. With TargetFPS 10, at least 0.1 seconds must pass between
                    // frames sent.
                    if (_lastSendTime < Time.time - (1f / TargetFPS))
                    {
                        if (_wct.isPlaying)
                        {
                            if (_wct.didUpdateThisFrame)
                            {
                                _lastSendTime = Time.time;



								// Reuses the pixel buffer and reallocates it only when the
								// camera's width times height changes.
								if(_colorTmp == null)
								{
									_colorTmp = _wct.GetPixels32();
								}
								else
								{
									if(_colorTmp.Length != _wct.width * _wct.height)
									{
										_colorTmp = new Color32[_wct.width * _wct.height];
									}
									_colorTmp = _wct.GetPixels32(_colorTmp);
									
								}

                                for (int x = 0; x < RequestedWidth; x++)
                                {
                                    for (int y = 0; y < RequestedHeight; y++)
                                    {

                                        // Nearest-neighbour sampling. For a 640x480 camera, x =
                                        // 120 maps to i = 120*640/240 = 320, and y = 75 maps to j
                                        // = 75*480/150 = 240.
                                        int i = Mathf.Clamp((x * _wct.width) / RequestedWidth, 0, _wct.width);
                                        int j = Mathf.Clamp((y * _wct.height) / RequestedHeight, 0, _wct.height);

                                        _colorResized[x + (y * RequestedWidth)] = _colorTmp[i + (j * _wct.width)];
                                    }
                                }

                                _wctT.SetPixels32(_colorResized);
                                _wctT.Apply(false, false);
                                // JPG quality 25 keeps each block small for network sending.
                                byte[] bytes = _wctT.EncodeToJPG(25);


                                // Broadcasts the frame with the local avatar id, which receivers
                                // use to pick the display surface and refresh the speaker entry.
                                SendMessageToAllClients("webcam", new Dictionary<object, object>() { { 0, bytes }, { 1, (int)Session.AvatarID }}, false, true);
                                }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Releases the camera. Update creates a new one later if capture is still running and
    /// authorized.
    /// </summary>
    public void OnDisable()
    {
        if (_wct != null)
        {
            _wct.Stop();
            _wct = null;
        }
    }

    private byte[] EncodeToFormat()
    {
        return new byte[0];
    }
}
