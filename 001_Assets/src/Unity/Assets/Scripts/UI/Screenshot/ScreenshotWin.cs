/*
 * Drives an in-game photo window: it captures the screen as a JPEG or as a short animated GIF,
 * shows a preview, then uploads the encoded bytes to the web server's snapshot endpoint and/or
 * writes them into the user's Pictures folder. Four picker windows, cloned from one template, let
 * the user switch on one filter, overlay, pose and camera shot at a time; their entries are
 * rebuilt whenever the screenshot manager calls Rebuild. The capture coroutine hands its result to
 * OnSnapshot, which caches the bytes, MIME type and extension that UploadPhotoButton later sends
 * or saves. While a capture runs, _currentlyInPhoto makes Show and Hide do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using uGIF;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using App;


public class ScreenshotWinBaseInternal : MonoBehaviour
{
	/// <summary>
	/// Hidden at startup and used only as the source that the four picker windows are cloned from
	/// in Awake.
	/// </summary>
	public SnapshotPickerWinBaseInternal PickerTemplate;

	public Text CurrentFilter;
	public Text CurrentLayer;
	public Text CurrentPose;
	public Text CurrentShot;

	public RawImage CurrentFilterIcon;
	public RawImage CurrentLayerIcon;
	public RawImage CurrentPoseIcon;
	public RawImage CurrentShotIcon;

	public Texture2D TemplateBuiltInFilterIcon;

	/// <summary>
	/// Recording length in seconds as typed text; the GIF capture reads it and falls back to 1
	/// second if it cannot be parsed or is not positive.
	/// </summary>
	public SWInputFieldBaseInternal GIFDuration;

	public SWInputFieldBaseInternal PhotoName;
	public SWInputFieldBaseInternal PhotoDescription;
	public SWInputFieldBaseInternal EmailField;
	public SWInputFieldBaseInternal FlickrEmailField;
	public Toggle SaveToDisk;
	public Toggle ShareImage;
	public Toggle RecordGIF;
	public Toggle Capture360;
	public Toggle ShareFacebook;	public Toggle ShareTwitter;
	public Toggle ShareEmail;
	public Toggle ShareFlickr;
	public GameObject PhotoMode;
	public GameObject UploadMode;
	public RawImage Preview;
	public SWButtonBaseInternal MakeProfileBtn;

	public Text SaveButtonTxt;

	public bool IsFaceBookLogin { get { return _isFaceBookLogin; } set { _isFaceBookLogin = value; } }
	public bool IsTwitterLogin { get { return _isTwitterLogin; } set { _isTwitterLogin = value; } }

	/// <summary>
	/// Currently applied options, one per picker; each is torn down before it is replaced or
	/// cleared, so at most one of each kind is set up at a time.
	/// </summary>
	private ScreenshotFilterBaseInternal _activeFilter;
	private ScreenshotLayerBaseInternal _activeLayer;
	private ScreenshotComposerBaseInternal _activeComposer;
	private ScreenshotPoseBaseInternal _activePose;

	private ScreenshotManager _manager;
	private SnapshotPickerWinBaseInternal _filterPicker;
	private SnapshotPickerWinBaseInternal _layerPicker;
	private SnapshotPickerWinBaseInternal _posePicker;
	private SnapshotPickerWinBaseInternal _shotPicker;

	private bool _isFaceBookLogin;

	private bool _isTwitterLogin;

	/// <summary>
	/// True while TakeSnapshotRoutine runs; Show and Hide return early so the window cannot reopen
	/// or close mid-capture.
	/// </summary>
	private bool _currentlyInPhoto;
	private bool _isFromAvatarWin;

	public bool HasSavedSnapshot;
	private CoRoutineExecutorBaseInternal _routine;

	/// <summary>
	/// Result of the last capture, filled by OnSnapshot and cleared by SnapShotUploadResult; the
	/// upload and the disk save both read these.
	/// </summary>
	private string _lastMime;
	private string _lastFileExtension;
	/// <summary>
	/// Sent as the "noresize" form field; set true for GIF and 360 capture and false for a plain
	/// JPEG.
	/// </summary>
	private bool _lastDataHandEncoded;
	private byte[] _lastEncodedData;


	/// <summary>
	/// Clones the template four times under the same parent, titles each clone, hides all five, and
	/// wires each clone's clear button to the matching clear method.
	/// </summary>
	public void Awake()
	{
		_filterPicker = Instantiate(PickerTemplate.gameObject).GetComponent<SnapshotPickerWinBaseInternal>();
		_layerPicker = Instantiate(PickerTemplate.gameObject).GetComponent<SnapshotPickerWinBaseInternal>();
		_posePicker = Instantiate(PickerTemplate.gameObject).GetComponent<SnapshotPickerWinBaseInternal>();
		_shotPicker = Instantiate(PickerTemplate.gameObject).GetComponent<SnapshotPickerWinBaseInternal>();

		_filterPicker.transform.SetParent(PickerTemplate.transform.parent);
		_layerPicker.transform.SetParent(PickerTemplate.transform.parent);
		_posePicker.transform.SetParent(PickerTemplate.transform.parent);
		_shotPicker.transform.SetParent(PickerTemplate.transform.parent);

		_filterPicker.Title.text = "Photo Filters";
		_layerPicker.Title.text = "Photo Overlays";
		_posePicker.Title.text = "Photo Poses";
		_shotPicker.Title.text = "Photo Camera Shots";

		PickerTemplate.gameObject.SetActive(false);
		_filterPicker.gameObject.SetActive(false);
		_layerPicker.gameObject.SetActive(false);
		_posePicker.gameObject.SetActive(false);
		_shotPicker.gameObject.SetActive(false);

		_filterPicker.OnClickClear = OnFilterButtonClear;
		_layerPicker.OnClickClear = OnLayerButtonClear;
		_posePicker.OnClickClear = OnPoseButtonClear;
		_shotPicker.OnClickClear = OnCompositionButtonClear;



		// Prefills the Flickr address saved by the last successful Flickr share in
		// UploadPhotoButton.
		FlickrEmailField.text = PlayerPrefs.GetString("space.screenshot.flickr", "");
		ShareImage.isOn = true;

		GIFDuration.interactable = RecordGIF.isOn;

		// When features are locked, disk saving, 360 capture and GIF recording are switched off
		// and their controls hidden, so only the JPEG upload path stays reachable.
		if(PlatformChecks.IsFeatureLocked())
		{
			SaveToDisk.isOn = false;
			SaveToDisk.gameObject.SetActive(false);
			Capture360.isOn = false;
			Capture360.gameObject.SetActive(false);
			RecordGIF.isOn = false;
			RecordGIF.gameObject.SetActive(false);
			GIFDuration.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// GIF and 360 capture are mutually exclusive: turning one on turns the other off. The profile
	/// button is disabled while either is on, since only a single still frame is used as a profile
	/// image.
	/// </summary>
	public void GifToggled()
	{
		MakeProfileBtn.interactable = ((RecordGIF.isOn) || (Capture360.isOn)) ? false : true;
		GIFDuration.interactable = RecordGIF.isOn;


		if (!RecordGIF.isOn)
		{
			// Not disabling
			return;
		}

		if (Capture360.isOn) {
			Capture360.isOn = false;
		}
	}
	public void Cap360Toggled()
	{
		MakeProfileBtn.interactable = ((RecordGIF.isOn) || (Capture360.isOn)) ? false : true;
		
		if (!Capture360.isOn)
		{
			// Not disabling
			return;
		}
		
		if (RecordGIF.isOn) {
			RecordGIF.isOn = false;
		}
	}


	/// <summary>
	/// Each toggle resets the title and description to the scene-based defaults, and turning
	/// sharing off also turns email sharing off.
	/// </summary>
	public void ShareImageToggled()
	{
		PhotoName.text = DefaultTitle;
		PhotoDescription.text = DefaultDescription;
		EmailField.interactable = ShareImage.isOn;
		ShareEmail.interactable = ShareImage.isOn;
		if (!ShareImage.isOn)
		{
			ShareEmail.isOn = false;
		}
		UpdateSaveButtonText();
	}

	/// <summary>
	/// Builds the label from the active outputs; for example, with SaveToDisk and ShareImage on it
	/// becomes the translated "Save" + " &amp; " + "Upload", and with neither saving nor any upload
	/// on it falls back to "Close".
	/// </summary>
	public void UpdateSaveButtonText()
	{
		string txt = "";
		if (SaveToDisk.isOn)
		{
			txt = ValviVik.Teldevik.Utility.Translation.Get("ButtonSave");
		}
		if (ShareImage.isOn || ShareFlickr.isOn)
		{
			if (string.IsNullOrEmpty(txt))
			{
				txt = ValviVik.Teldevik.Utility.Translation.Get("ButtonUpload");
			} else {
				txt += " & " + ValviVik.Teldevik.Utility.Translation.Get("ButtonUpload");
			}
		}

		if (string.IsNullOrEmpty(txt))
		{
			SaveButtonTxt.text = ValviVik.Teldevik.Utility.Translation.Get("ButtonClose");
		} else {
			SaveButtonTxt.text = txt;
		}	
	}

	/// <summary>
	/// Email sharing follows whether the address field has text; it does not validate the addresses
	/// here.
	/// </summary>
	public void EmailValueChanged()
	{
		ShareEmail.isOn = !string.IsNullOrEmpty(EmailField.text);
	}

	public void FlickrEmailValueChanged()
	{
		ShareFlickr.isOn = !string.IsNullOrEmpty(FlickrEmailField.text);
	}

	/// <summary>
	/// Rebuild is registered as the manager's rebuild callback before Preload is called.
	/// </summary>
	public void Start()
	{
		_manager = new ScreenshotManager();
		_manager.OnRebuild = Rebuild;
		_manager.Preload();
	}

	/// <summary>
	/// Opens the window in photo mode with every filter, overlay, pose and shot cleared, and makes
	/// the player's own avatar unclickable while it is open.
	/// </summary>
	public void Show()
	{
		if(_currentlyInPhoto)
		{
			return;
		}
		if(WorldManager.GetSelfObject()!=null)
		{
			WorldManager.GetSelfObject().IsClickable = false;
		}

		OnCompositionButtonClear();
		OnFilterButtonClear();
		OnPoseButtonClear();
		OnLayerButtonClear();
		
		gameObject.SetActive(true);

		// When opened from the avatar window the main UI is left as it is, and Hide later reopens
		// the avatar and player windows instead.
		if (!_isFromAvatarWin)
		{
			UIManager.MainUI.Hide();
		}

		ShareImageToggled();
		
		PhotoMode.SetActive(true);
		UploadMode.SetActive(false);
	}
	
	/// <summary>
	/// The flag must be set before Show so that Show skips hiding the main UI; the capture then
	/// starts at once and the window is moved to the front of its siblings.
	/// </summary>
	public void SnapshotAndShow(bool isFromAvatarWin=false)
	{
		_isFromAvatarWin = isFromAvatarWin;
		Show();
		TakeSnapshotButton();
		transform.SetAsLastSibling();
	}

	/// <summary>
	/// Mirrors Show: clears all selections and closes the window, but restores the avatar's
	/// clickability only when the global setting allows self-clicking.
	/// </summary>
	public void Hide()
	{
		if(_currentlyInPhoto)
		{
			return;
		}

		if(WorldManager.GetSelfObject()!=null)
		{
			if(GlobalSettings.SelfClickable)
			{
				WorldManager.GetSelfObject().IsClickable = true;
			}
		}

		OnCompositionButtonClear();
		OnFilterButtonClear();
		OnPoseButtonClear();
		OnLayerButtonClear();
		
		gameObject.SetActive(false);

		if (_isFromAvatarWin)
		{
			UIManager.AvatarWin.gameObject.SetActive(true);
			UIManager.PlayerWin.gameObject.SetActive(true);
			_isFromAvatarWin = false;
			return;
		}

		UIManager.MainUI.Show(true, true, true, true, true);
	}

	private string DefaultTitle
	{
		get 
		{
			return "Photo from "+WorldManager.CurrentScene; 
		}
	}

	private string DefaultDescription
	{
		get 
		{ 
			return "Taken in " + WorldManager.CurrentScene + " by " + Session.UserName+"."; 
		}
	}

	/// <summary>
	/// The coroutine executor is built on first use and reused after that. Hiding the photo
	/// controls keeps them out of the capture; OnSnapshot later brings up the upload panel.
	/// </summary>
	public void TakeSnapshotButton()
	{
		if (_routine == null)
		{
			_routine = CoRoutineExecutorBaseInternal.Build("CoRoutine - Screenshot Photo Window");
		}
		Coroutine c = _routine.StartCoroutine(TakeSnapshotRoutine(OnSnapshot));
		PhotoMode.SetActive(false);
	}

	public void MakeProfileButton()
	{
		HintManager.HandleNotification("Uploading Profile", "Saving as profile image...", Constants.NoticeType.Info);
		AvatarSnapshotHelper.SaveSnapshotProfileImage((Texture2D) Preview.texture);
		UIManager.MainUI.SetProfileImage((Texture2D) Preview.texture);
	}

	/// <summary>
	/// Returns to the photo controls without clearing the cached capture; a new capture overwrites
	/// it.
	/// </summary>
	public void RetakePhotoButton()
	{
		PhotoMode.SetActive(true);
		UploadMode.SetActive(false);
	}

	private enum Phase
	{
		Idle,
		Pending,
		Active,
		Done
	}

	private static bool IsMailAddressValid(string address)
	{
		return System.Text.RegularExpressions.Regex.IsMatch(address, @"\b[A-Z0-9._%-]+@[A-Z0-9.-]+\.[A-Z]{2,}\b", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	}
	
	/// <summary>
	/// Starts the upload when sharing or Flickr is on, saves to disk when enabled, and then always
	/// hides the window, so the upload finishes in the background and reports through
	/// SnapShotUploadResult.
	/// </summary>
	public void UploadPhotoButton()
	{
		if (ShareImage.isOn || ShareFlickr.isOn)
		{
			if (_routine == null)
			{
				_routine = CoRoutineExecutorBaseInternal.Build("CoRoutine - Screenshot Photo Window");
			}

			System.Collections.Specialized.NameValueCollection paramDetails = new System.Collections.Specialized.NameValueCollection();

			if (ShareEmail.isOn)
			{
				if (!string.IsNullOrEmpty(EmailField.text))
				{
					string emailValid = "";
					string[] emails = EmailField.text.Split(',');
					for (int i=0; i<emails.Length; i++)
					{
						emails[i] = emails[i].Trim();
						if (IsMailAddressValid(emails[i]))
						{
							if (emailValid == "")
							{
								emailValid = emails[i];
							}
							else
							{
								emailValid = emailValid + "," + emails[i];
							}
						}
					}
					EmailField.text = emailValid;
					paramDetails.Add("emails", emailValid);
				}
			}

			FlickrEmailField.text = FlickrEmailField.text.Trim();

			// The Flickr address is sent and remembered for the next session only when it passes
			// the pattern; otherwise it is silently left out.
			if (ShareFlickr.isOn)
			{
				if (!string.IsNullOrEmpty(FlickrEmailField.text))
				{
					if (IsMailAddressValid(FlickrEmailField.text))
					{
						paramDetails.Add("flickremail", FlickrEmailField.text);
						PlayerPrefs.SetString("space.screenshot.flickr", FlickrEmailField.text);
					}
				}
			}

			paramDetails.Add("savetodb", ShareImage.isOn?"1":"0");
			paramDetails.Add("title", PhotoName.text);
			paramDetails.Add("message", PhotoDescription.text);
			paramDetails.Add("facebook", ShareFacebook.isOn?"1":"0");
			paramDetails.Add("twitter", ShareTwitter.isOn?"1":"0");
			paramDetails.Add("noresize", _lastDataHandEncoded?"1":"0");
			paramDetails.Add("backgroundid", WorldManager.GetBackgroundObject().ToString());
			HintManager.HandleNotification("Photo Upload", "Starting upload...", Constants.NoticeType.Info);
			// A fresh GUID in "N" format (32 hex digits, no dashes) names the uploaded file, so
			// repeated uploads do not share a name.
			Coroutine c = _routine.StartCoroutine(UploadSnapshotRoutine(System.Guid.NewGuid().ToString("N"), paramDetails, _lastEncodedData, _lastMime, SnapShotUploadResult));
		} 

		// Writes the cached bytes to a fixed subfolder of the Pictures folder, creating it if
		// needed; the file name carries the current local time and the extension of the last
		// capture.
		if (SaveToDisk.isOn)
		{
			// Save
			string myPicsFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			string filePath = Path.Combine(myPicsFolderPath, "teldevik");
			if (!Directory.Exists(filePath))
			{
				DirectoryInfo di = Directory.CreateDirectory(filePath);
			}
			string fileName = "Screenshot " + DateTime.Now.ToString("yyyy-M-dd-HH-mm-ss") + "." + _lastFileExtension;
			File.WriteAllBytes(Path.Combine(filePath, fileName), _lastEncodedData);
			HintManager.HandleNotification("Photo Saved", "Saved to " + filePath, Constants.NoticeType.Info);
		}
		
		Hide();
	}

	/// <summary>
	/// Clears the cached capture on both success and failure, then reports the outcome through a
	/// notification.
	/// </summary>
	private void SnapShotUploadResult(bool success, string message)
	{
		_lastEncodedData = null;
		_lastMime = null;
		_lastFileExtension = null;

		if (success)
		{
			HintManager.HandleNotification("Picture Upload", "Your screenshot has uploaded" + (ShareImage.isOn?" and is availible in your library.":"."), Constants.NoticeType.Info);
			// When the world is waiting, a successful upload also fires the social-photo event.
			if(WorldManager.IsWaiting)
			{
				TextureCache.EventTrigger(NUXEvent.SocialPhotoTaken);
			}

			HasSavedSnapshot = true;
		}
		else
		{
			HintManager.HandleNotification("Picture Upload", "Upload Error: " + message, Constants.NoticeType.Error);
		}
	}
	
	/// <summary>
	/// Shows the preview and records the MIME type and extension for the format; an unknown format
	/// only logs a warning and leaves the previous MIME type and extension in place, while the
	/// bytes are still replaced.
	/// </summary>
	private void OnSnapshot(Texture2D product, byte[] encodedData, string fileType)
	{
		UploadMode.SetActive(true);
		Preview.texture = product;
		switch (fileType)
		{
			case "gif":
				_lastMime = "image/gif";
				_lastFileExtension = "gif";
				break;
			case "jpg":
				_lastMime = "image/jpeg";
				_lastFileExtension = "jpg";
				break;
			default:
				Debug.LogWarning("Unknown file format " + fileType);
				break;
		}
		_lastEncodedData = encodedData;
	}

	/// <summary>
	/// Hides name tags and the whole UI, waits one frame so they are gone from the screen,
	/// captures, passes the result to onSnapshot, and then restores the UI and clears
	/// _currentlyInPhoto.
	/// </summary>
	private IEnumerator TakeSnapshotRoutine(Action<Texture2D, byte[], string> onSnapshot)
	{
		_currentlyInPhoto = true;
		NameTagBaseInternal.SuppressNameTags = true;
		UIBaseInternal.Enabled = false;
		UIManager.Hide();

		yield return null;

		_lastDataHandEncoded = false;

		//cap 360
		if (Capture360.isOn)
		{
			_lastDataHandEncoded = true;
		} else

		//gif
		if (RecordGIF.isOn)
		{
			_lastDataHandEncoded = true;
			// ReadPixels is called after WaitForEndOfFrame so it reads the fully rendered frame;
			// this first frame becomes the preview texture.
			yield return new WaitForEndOfFrame();
			Texture2D first = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			first.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			first.Apply();

			yield return null;

			float duration;
			if (!float.TryParse(GIFDuration.text, out duration))
			{
				duration = 1;
			}
			if (duration<=0)
			{
				duration = 1;
			}

			// Frames are grabbed at about 5 per second until the duration has passed since the
			// start time, so a 2-second recording yields about 10 frames. Because timer starts at
			// 0, the first wait usually finishes at once.
			float framesPerSeconds = 5;
			GIFEncoder encoder = new GIFEncoder();
			encoder.useGlobalColorTable = true;
			encoder.repeat = 0;
			encoder.FPS = framesPerSeconds;
			List<uGIF.Image> frames = new List<uGIF.Image>();

			float dt = Time.time;
			float timer = 0;
			// One texture is reused for every grab, and each frame's pixels are read into it
			// before a new image is made from it.
			Texture2D tmp = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			while (dt + duration > Time.time)
			{ 
				float nextFrameTime = timer + 1f / framesPerSeconds;
				yield return new WaitUntil(() => nextFrameTime <= Time.time);

				timer = Time.time;
				yield return new WaitForEndOfFrame();

				tmp.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
				tmp.Apply();

				frames.Add(new uGIF.Image(tmp));
			}

			MemoryStream memoryStream = new MemoryStream();
			encoder.Start(memoryStream);

			// Frames are scaled to 480 pixels wide, keeping the screen aspect: a 1920x1080 screen
			// gives 480 / (1920/1080) = 270 pixels high.
			int gifWidth = 480;
			int gifHeight = Mathf.RoundToInt(gifWidth / (((float) Screen.width) / Screen.height));
			Debug.Log("Resizing and rendering frames...");
			int countDown = 0;
			foreach (uGIF.Image frame in frames)
			{
				// Yields before frames 0, 5, 10 and so on, spreading the resizing and encoding
				// across several frames instead of stalling one.
				if (countDown++ % 5 == 0)
				{
					yield return null;
				}
				frame.ResizeBilinear(gifWidth, gifHeight);
				frame.Flip();
				encoder.AddFrame(frame);
			}

			encoder.Finish();

			byte[] data = memoryStream.ToArray();
			memoryStream.Close();
			
			yield return null;

			onSnapshot(first, data, "gif");
		} else {
			yield return new WaitForEndOfFrame();

			Texture2D t = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			t.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			t.Apply();

			yield return null;

			// Stills are encoded as JPEG at quality 75; the full-size texture itself is kept as
			// the preview.
			byte[] img = t.EncodeToJPG(75);

			onSnapshot(t, img, "jpg");

			
			t = null;
		}

		yield return null;
		
		UIBaseInternal.Enabled = true;
		NameTagBaseInternal.SuppressNameTags = false;
		UIManager.Show();
		
		_currentlyInPhoto = false;
	}

	/// <summary>
	/// Builds a multipart form of session authentication, the caller's fields and the image bytes,
	/// posts it to the snapshot save URL and reports success or an error message through result.
	/// </summary>
	private IEnumerator UploadSnapshotRoutine(string fileName, System.Collections.Specialized.NameValueCollection paramList, byte[] tex, string mimeType, Action<bool, string> result)
	{
		yield return new WaitForEndOfFrame();

		WWWForm form = new WWWForm();
		
		if (!string.IsNullOrEmpty(Session.SessionID))
		{
			// Estimates the server's current tick as the server timestamp at login plus whole
			// seconds since login; login stamp 1000 and 30.7 seconds elapsed give 1030. The hash
			// is the MD5 of the avatar id, world id, that tick and the session id joined together.
			uint currentWvworldTick = Session.LoginWebServerTimestamp + (uint)(DateTime.UtcNow - Session.LoginLocalTime).TotalSeconds;
			form.AddField("authplayerid", (int)Session.AvatarID);
			form.AddField("sessionid", Session.SessionID);
			form.AddField("tick", currentWvworldTick.ToString());
			form.AddField("hash", MD5Wrapper.Md5Sum(Session.AvatarID.ToString() + PlatformChecks.CurrentWorldId + currentWvworldTick + Session.SessionID));
		}

		if (paramList != null)
		{
			// A field that fails to be added is logged and skipped so the rest of the form is
			// still sent.
			for (int i=0; i<paramList.Count; i++)
			{
				try {
					form.AddField(paramList.GetKey(i), paramList[i]);
				} catch (Exception e) {
					Debug.Log("UploadSnapshotRoutine: form.AddField exception = " + e);
				}
			}

		}

		form.AddField("enctype", "multipart/form-data");
		form.AddBinaryData("fileuploaded", tex, fileName, mimeType);
		WWW www = new WWW(AppBootstrap.BaseUrl + "/snapshot/save/", form);
		yield return www;

		// Transport errors end the routine with failure; otherwise the body is parsed as XML and
		// any code other than success is reported with the server's message.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("UploadSnapshotRoutine: unable to complete web request routine; " + www.error);
			if (result != null)
			{
				result(false, www.error);
			}
			yield break;
		}

		Debug.Log(www.text);
		GenericResponse errorMessage = Deserialize<GenericResponse>(www.text);
		if (result != null)
		{
			if (errorMessage.Code != Constants.CommonResponseCodes.Succeed)
			{
				result(false, errorMessage.Message);
			}
			else
			{
				result(true, "");
			}
		}
	}

	/// <summary>
	/// Reads the XML with DTD processing prohibited and no resolver, so the response cannot pull in
	/// external entities; if the root does not convert to T, the result is null.
	/// </summary>
	private static T Deserialize<T>(string response) where T : class
	{
		var deserializer = new XmlSerializer(typeof (T));
		var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
		T message;
		using (XmlReader reader = XmlReader.Create(new StringReader(response), settings))
		{
			message = deserializer.Deserialize(reader) as T;
		}
		return message;
	}

	/// <summary>
	/// Empties all four pickers and adds one entry per item the manager currently holds. Camera
	/// shots and poses are only listed when GetPlatformAppId returns false, while overlays and
	/// filters are always listed.
	/// </summary>
	private void Rebuild()
	{
		_shotPicker.Clear();
		_filterPicker.Clear();
		_layerPicker.Clear();
		_posePicker.Clear();

		foreach (ScreenshotComposerBaseInternal cmp in _manager.Composers)
		{
			if(!PlatformChecks.GetPlatformAppId())
			{
				// The handler tears down the current shot first; clicking the shot that is already
				// active therefore turns it off, and clicking another one swaps it in and closes
				// the picker.
				_shotPicker.AddItem(TemplateBuiltInFilterIcon, cmp.name, () => 
				{
					if (_activeComposer != null)
					{
						_activeComposer.Teardown();
					}
					
					// The active item is compared by reference with this loop's item; each handler
					// is bound to its own item because a foreach variable is new on every pass.
					if (_activeComposer == cmp)
					{
						_activeComposer = null;
						return;
					}
					
					_activeComposer = cmp;
					_activeComposer.Setup();
					
					if (_activeComposer != null)
					{
						// Cloned objects carry a "(Clone)" suffix in their name, which is removed
						// for display.
						CurrentShot.text = _activeComposer.name.Replace("(Clone)", "");
						CurrentShotIcon.texture = _activeComposer.Thumbnail;
						CurrentShotIcon.enabled = true;
						
						_shotPicker.gameObject.SetActive(false);
					}
					else
					{
						CurrentShot.text = "None";
						CurrentShotIcon.texture = null;
						CurrentShotIcon.enabled = false;
					}
				});
			}			
		}
		foreach (ScreenshotPoseBaseInternal pose in _manager.Poses)
		{
			if (!PlatformChecks.GetPlatformAppId())
			{
				_posePicker.AddItem(TemplateBuiltInFilterIcon, pose.name, () => 
				            {
					if (_activePose != null)
					{
						_activePose.Teardown();
					}
					
					if (_activePose == pose)
					{
						_activePose = null;
						return;
					}
					
					_activePose = pose;
					_activePose.Setup();
					
					if (_activePose != null)
					{
						CurrentPose.text = _activePose.name.Replace("(Clone)", "");
						CurrentPoseIcon.texture = _activePose.Thumbnail;
						CurrentPoseIcon.enabled = true;
						
						_posePicker.gameObject.SetActive(false);
					}
					else
					{
						CurrentPose.text = "None";
						CurrentPoseIcon.texture = null;
						CurrentPoseIcon.enabled = false;
					}
				});
			}
		}
		foreach (ScreenshotLayerBaseInternal layer in _manager.Layers)
		{
			_layerPicker.AddItem(TemplateBuiltInFilterIcon, layer.name, () => 
			        {
				if (_activeLayer != null)
				{
					_activeLayer.Teardown();
				}
				
				if (_activeLayer == layer)
				{
					_activeLayer = null;
					return;
				}
				
				_activeLayer = layer;
				_activeLayer.Setup();
				
				if (_activeLayer != null)
				{
					CurrentLayer.text = _activeLayer.name.Replace("(Clone)", "");
					CurrentLayerIcon.texture = _activeLayer.Thumbnail;
					CurrentLayerIcon.enabled = true;
					
					_layerPicker.gameObject.SetActive(false);
				}
				else
				{
					CurrentLayer.text = "None";
					CurrentLayerIcon.texture = null;
					CurrentLayerIcon.enabled = false;
				}
			});
		}
		
		foreach (ScreenshotFilterBaseInternal filter in _manager.Filters)
		{
			_filterPicker.AddItem(TemplateBuiltInFilterIcon, filter.name, () => 
			       {
				if (_activeFilter != null) 
				{
					_activeFilter.Teardown();
				}
				
				if (_activeFilter == filter)
				{
					_activeFilter = null;
					return;
				}
				
				_activeFilter = filter;
				_activeFilter.Setup();
				
				if (_activeFilter != null)
				{
					CurrentFilter.text = _activeFilter.name.Replace("(Clone)", "");
					CurrentFilterIcon.texture = _activeFilter.Thumbnail;
					CurrentFilterIcon.enabled = true;
					
					_filterPicker.gameObject.SetActive(false);
				}
				else
				{
					CurrentFilter.text = "None";
					CurrentFilterIcon.texture = null;
					CurrentFilterIcon.enabled = false;
				}
			});
		}
	}

	/// <summary>
	/// Each clear method tears down the active item if there is one and then resets the label and
	/// hides the icon, so it is safe to call when nothing is selected, as Show and Hide do.
	/// </summary>
	public void OnFilterButtonClear()
	{
		if (_activeFilter != null)
		{
			_activeFilter.Teardown();
			_activeFilter = null;
		}
		
		CurrentFilter.text = "None";
		CurrentFilterIcon.texture = null;
		CurrentFilterIcon.enabled = false;
	}
	
	public void OnPoseButtonClear()
	{
		if (_activePose != null)
		{
			_activePose.Teardown();
			_activePose = null;
		}
		
		CurrentPose.text = "None";
		CurrentPoseIcon.texture = null;
		CurrentPoseIcon.enabled = false;
	}

	public void OnLayerButtonClear()
	{
		if (_activeLayer != null)
		{
			_activeLayer.Teardown();
			_activeLayer = null;
		}
		
		CurrentLayer.text = "None";
		CurrentLayerIcon.texture = null;
		CurrentLayerIcon.enabled = false;
	}
	
	public void OnCompositionButtonClear()
	{
		if (_activeComposer != null)
		{
			_activeComposer.Teardown();
			_activeComposer = null;
		}
		
		CurrentShot.text = "None";
		CurrentShotIcon.texture = null;
		CurrentShotIcon.enabled = false;
	}
	
	/// <summary>
	/// Each picker button toggles its picker; when opening, it places the picker 24 canvas units
	/// left of and below the matching icon, scaled by the canvas factor, so a factor of 2 moves it
	/// 48 units each way.
	/// </summary>
	public void OnFilterButton()
	{
		if (_filterPicker.gameObject.activeSelf)
		{
			_filterPicker.gameObject.SetActive(false);
			return;
		}
		
		_filterPicker.gameObject.SetActive(true);
		_filterPicker.transform.position = CurrentFilterIcon.transform.position - new Vector3(24*UIManager.CanvasScaleFactor, 24*UIManager.CanvasScaleFactor);
	}

	public void OnPoseButton()
	{
		if (_posePicker.gameObject.activeSelf)
		{
			_posePicker.gameObject.SetActive(false);
			return;
		}
		
		_posePicker.gameObject.SetActive(true);
		_posePicker.transform.position = CurrentPoseIcon.transform.position - new Vector3(24*UIManager.CanvasScaleFactor, 24*UIManager.CanvasScaleFactor);
	}
	
	public void OnLayerButton()
	{
		if (_layerPicker.gameObject.activeSelf)
		{
			_layerPicker.gameObject.SetActive(false);
			return;
		}
		
		_layerPicker.gameObject.SetActive(true);
		_layerPicker.transform.position = CurrentLayerIcon.transform.position - new Vector3(24*UIManager.CanvasScaleFactor, 24*UIManager.CanvasScaleFactor);
	}

	public void OnCompositionButton()
	{
		if (_shotPicker.gameObject.activeSelf)
		{
			_shotPicker.gameObject.SetActive(false);
			return;
		}
		
		_shotPicker.gameObject.SetActive(true);
		_shotPicker.transform.position = CurrentShotIcon.transform.position - new Vector3(24*UIManager.CanvasScaleFactor, 24*UIManager.CanvasScaleFactor);
	}
}
