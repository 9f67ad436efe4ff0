/*
 * Creates and updates a floating tag above an avatar that shows its title and user name. Create
 * loads the tag prefab once into a shared static, picking the VR variant when GetPlatformAppId()
 * is true, then instantiates a copy and hands it the avatar through Initialise. Each Update copies
 * any changed text. It then either places the tag in world space above the head, turned toward the
 * local player, or projects the head into screen space and hides the text when the head is behind
 * the camera, off screen, too far away or suppressed.
 */
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

public class NameTagBaseInternal : MonoBehaviour
{
	public Text Title;
	public Text UserName;
	public MonoBehaviour AvatarAdmin;
	public MonoBehaviour AvatarSpecial;

	private AvatarComponentBaseInternal _avatar;
	private RectTransform _rectTransform;
	private RectTransform _parentTransform;

	/// <summary>
	/// When set, hides every screen-space tag. The world-space branch does not read it.
	/// </summary>
	public static bool SuppressNameTags = false;

	/// <summary>
	/// Prefab cache shared by all tags, loaded on the first Create and reused afterwards.
	/// </summary>
	private static GameObject _master;

	public static void Create(AvatarComponentBaseInternal av)
	{
		if(_master == null)
		{
			string prefabString  = "Prefabs/NewUI/" + "Name Tag";

			// Hack to make the name tag work in VR mode

			if (App.PlatformChecks.GetPlatformAppId())
				prefabString = "Prefabs/NewUI/" + "Name Tag VR";

			_master = App.AssetLoader.LoadResource(prefabString);
		}
    GameObject nameTag = (GameObject) GameObject.Instantiate(_master);
    NameTagBaseInternal nameTagComponent = nameTag.GetComponent<NameTagBaseInternal>();
		if(!App.PlatformChecks.GetPlatformAppId()) {
			// Screen-space tags are parented under the UI manager so that Initialise can read the
			// parent's RectTransform. The VR copy gets no parent and is scaled to 0.005.
			nameTag.transform.SetParent(UIManager.Instance.transform);
		} else {
			nameTag.transform.localScale = new Vector3(0.005f,0.005f,0.005f);
		}
		nameTag.name = "Avatar Name Tag (" + av.AvatarID + ")";
		nameTagComponent.Initialise(av);
	}

	void Awake()
	{
		_rectTransform = GetComponent<RectTransform>();
	}

	public void Initialise(AvatarComponentBaseInternal av)
	{
		if(!App.PlatformChecks.GetPlatformAppId()) {
			_parentTransform = transform.parent.GetComponent<RectTransform>();
			// Becoming first sibling draws the tag behind the other UI under the same parent.
			_rectTransform.SetAsFirstSibling();
		}
		_avatar = av;
		Title.text = "";
		UserName.text = "";
	}

	private bool IsAvatarAdmin() {
		if(_avatar.Appearance != null) {
			if(_avatar.Appearance.Details != null) {
				// Any UserGrade above 0 counts as admin. A missing Appearance or Details counts as
				// not admin.
				if(_avatar.Appearance.Details.UserGrade > 0) {
					return true;
				}
			}
		}
		return false;
	}

	private bool IsAvatarRegionSpecial(uint avID) {
		if(App.WorldManager.GetRegionOwnerID() == avID) {
			return true;
		}
		return false;
	}

	public void Update()
	{
		// Once the avatar reference is null the tag destroys itself, so removing an avatar also
		// removes its tag.
		if(_avatar == null)
		{
			DestroyObject(gameObject);
			return;
		}

		if(_avatar.Username != UserName.text)
		{
			UserName.text = _avatar.Username;
		}
		if(_avatar.Title != Title.text)
		{
			Title.text = _avatar.Title;
		}

		bool show = true;
		
		if(App.PlatformChecks.GetPlatformAppId()) {
			// The world-space tag sits 0.35 units above the head. It turns only around the
			// vertical axis, using the direction from the local player to the tag.
			Vector3 worldHeadOffset = new Vector3(0, 0.35f, 0);
			transform.position = _avatar.HeadPosition + worldHeadOffset;
			if(App.WorldManager.GetLocalPlayer() == null) {
				// With no local player yet, the tag is placed but not turned this frame.
				return;
			}
			Quaternion rot = Quaternion.LookRotation(Vector3.Normalize(transform.position - App.WorldManager.GetLocalPlayer().transform.position));
			transform.rotation = Quaternion.Euler(0,rot.eulerAngles.y,0);
		} else {
			Vector3 worldHeadOffset = new Vector3(0, 0.25f, 0);

			Vector3 screenPosition = CameraManager.MainCamera.WorldToScreenPoint(_avatar.HeadPosition + worldHeadOffset);

			// A negative z means the head point is behind the camera.
			if (screenPosition.z < 0.0f)
			{
				show = false;
			}
			else if (screenPosition.x < 0 || screenPosition.y < 0 || (screenPosition.x > CameraManager.MainCamera.pixelWidth || screenPosition.y > CameraManager.MainCamera.pixelHeight))
			{
				show = false;
			}
			else if (screenPosition.z>60.0f)
			{
        // 60 is a hard coded value that is ok for this world scale, but would have to be adapted
        // if the scene scale changes.
        show = false;
			}
			else if (SuppressNameTags)
			{
				show = false;
			}


			if (Title.gameObject.activeSelf != show)
			{
				Title.gameObject.SetActive(show);
			}
			if (UserName.gameObject.activeSelf != show)
			{
				UserName.gameObject.SetActive(show);
			}

			if (show)
			{
		    bool isAdmin = IsAvatarAdmin ();
		    bool isRegionSpecial = IsAvatarRegionSpecial(_avatar.AvatarID);
		    AvatarAdmin.enabled = isAdmin;
		    // The admin marker takes priority: the region marker shows only for a region owner who
		    // is not an admin.
		    AvatarSpecial.enabled = !isAdmin && isRegionSpecial;

				//move text position
				if(!App.PlatformChecks.GetPlatformAppId()) {
					// Subtracting 0.5 from the viewport point gives an offset from screen centre
					// in the range -0.5 to 0.5, which is then scaled by the parent's size. For
					// example, a head at viewport (0.75, 0.5) on an 800-wide parent puts the tag
					// 200 units right of centre.
					Vector3 uiOffset = (CameraManager.MainCamera.WorldToViewportPoint(_avatar.HeadPosition + worldHeadOffset) - new Vector3(0.5f, 0.5f)) * 1f;
					_rectTransform.localPosition = Vector3.Scale(uiOffset, new Vector3(_parentTransform.sizeDelta.x, _parentTransform.sizeDelta.y, 0));
				} else {
					_rectTransform.rotation = CameraManager.MainCamera.transform.rotation;
					_rectTransform.position = _avatar.HeadPosition + worldHeadOffset;
				}
			}
		}
	}
}
