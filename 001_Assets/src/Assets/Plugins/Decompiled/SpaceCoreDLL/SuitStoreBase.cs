/*
 * Turns an object into a suit chest. A click on its child collider stores the mouse position, and
 * OnGUI then draws an "Open" button there. Pressing the button parses the GameObject's name as the
 * suit ID and calls Preview. Preview checks the chest's gender against the local player's, shows a
 * notice, opens the outfit UI and requests the suit's info.
 */
using App;
using SpaceUnityLib;
using UnityEngine;

[AddComponentMenu("")]
public class SuitStoreBaseInternal : BaseScript
{
	private bool _isDisplayed;

	private int _suitId;

	/// <summary>
	/// (-1, -1) means no stored click, and SuitStore_DoGUI draws nothing while it holds this value.
	/// </summary>
	private Vector2 _prevVec = new Vector2(-1f, -1f);

	public void Awake()
	{
		Initialise();
	}

	private void Initialise()
	{
		Collider componentInChildren = GetComponentInChildren<Collider>();
		ClickableBaseInternal clickableBaseInternal = ((Component)componentInChildren).gameObject.AddComponent<ClickableBaseInternal>();
		clickableBaseInternal.OnClick = TriggerOnClick;
	}

	public void Start()
	{
	}

	private void TriggerOnClick()
	{
		_isDisplayed = true;
		// Mouse Y counts up from the bottom but GUI rects count down from the top; e.g. y = 100 on
		// a 1080-pixel screen becomes 980.
		_prevVec = new Vector2(Input.mousePosition.x, (float)Screen.height - Input.mousePosition.y);
	}

	private void SuitStore_DoGUI()
	{
		if (_isDisplayed && _prevVec != new Vector2(-1f, -1f))
		{
			if (GUI.Button(new Rect(_prevVec.x, _prevVec.y, 120f, 35f), "Open"))
			{
				int result;
				// A name that is not an integer sets _suitId to 0 and leaves the button showing.
				if (!int.TryParse(((Component)this).gameObject.name, out result))
				{
					_suitId = 0;
					Debug.Log((object)("SuitStore: int.TryParse return false, gameObject name = " + ((Component)this).gameObject.name));
				}
				else
				{
					_suitId = result;
					Preview(_suitId);
					_isDisplayed = false;
				}
				return;
			}
			// A mouse or key event in a pass where the button reported no press hides it.
			if (Event.current.isMouse)
			{
				_isDisplayed = false;
			}
			if (Event.current.isKey)
			{
				_isDisplayed = false;
			}
		}
	}

	public void OnGUI()
	{
		UIBaseInternal.SetSkin();
		SuitStore_DoGUI();
	}

	private void Preview(int tSuitId)
	{
		if (tSuitId <= 0)
		{
			return;
		}
		if (GetChestGender() != WorldManager.GetLocalPlayer().Gender)
		{
			HintManager.ShowNotice("SuitStore", "This chest was not meant for you.", Constants.NoticeType.Info);
			return;
		}
		HintManager.ShowNotice("SuitStore", "You have discovered an artefact!", Constants.NoticeType.Info);
		UIBaseInternal.OpenOufitUi();
		AppBootstrap.GetSuitInfo(tSuitId, delegate(SuitInfo suitInfo)
		{
			string[] ids = suitInfo.AttachmentIDs.Split(',');
			int[] attachmentIds = new int[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				int result;
				if (!int.TryParse(ids[i], out result))
				{
					Debug.Log((object)("Preview_Suit: int.TryParse return false, attchmentIds" + ids[i]));
					return;
				}
				attachmentIds[i] = result;
			}
			Debug.LogError((object)"Need to reimplement this on new avatar");
		});
	}

	private Gender GetChestGender()
	{
		// IDs 1 to 8 are Female chests, and everything else is Male; e.g. 5 gives Female and 9
		// gives Male.
		if (_suitId <= 0)
		{
			return Gender.Male;
		}
		if (_suitId <= 8)
		{
			return Gender.Female;
		}
		return Gender.Male;
	}
}
