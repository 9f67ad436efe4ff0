/*
 * Fills a login panel with the name and preview image of region profile 0. Awake clears both and
 * hides the panel when Session.PreviewServer is set, and the two load callbacks fill them later.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginRegionInfo : MonoBehaviour {
	public RawImage Preview;
	public Text NameText;
	
	public void Awake() {
		Preview.texture = null;
		NameText.text = "";
		gameObject.SetActive(!Session.PreviewServer);
	}

	public void Start () {
		App.AppBootstrap.GetRegionProfile(0, Onload);
	}

	void Onload(RoomProfile region) {
		App.AssetLoader.DownloadTexture(region.PreviewImage, LoadPreview, false, true, false);
		NameText.text = region.Name;
	}

	private void LoadPreview(Texture2D texture2D) {
		Preview.texture = texture2D;
	}
}
