/*
 * Pops up an action menu at the mouse position for one inventory item, offering use, rating and
 * deletion. Show stores the item in _item, which every action reads; Hide clears it, while the
 * action buttons only deactivate the menu, so the item is still set when the rating panel submits.
 * The rating toggles write _ratingScore, which RatingOKBtnOnClick sends.
 */
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ItemPopMenuBaseInternal : MonoBehaviour
{
	public Button UseBtn;
	public GameObject RatingPanelObj;
	public Toggle DefaultRatingToggle;

	private PlayerInventoryItem _item;
	private int _ratingScore = 0;
	
	public void Show(PlayerInventoryItem item)
	{
		RatingPanelObj.SetActive(false);
		
		_item = item;
		
		transform.position = Input.mousePosition;
		gameObject.SetActive(true);

		UseBtn.interactable = _item.Usable;
		UseBtn.GetComponentInChildren<Text>().text = item.DisplayUseKeywordAs;
	}

	public void Hide()
	{
		_item = null;
		gameObject.SetActive(false);
		RatingPanelObj.SetActive(false);
	}

	public void UseBtnOnClick()
	{
		gameObject.SetActive(false);

		if (_item == null) return;

		if (_item.Usable)
		{
			if (_item.Skeleton > 0)
			{
				// An item tied to a skeleton can only be used when the local avatar has that same
				// skeleton.
				if(_item.Skeleton != WorldManager.GetLocalAvatar().Appearance.Details.Skeleton)
				{
					UIAudioBaseInternal.PlayError();
					HintManager.ShowNotification(Translation.Get("InventorySkeletonNotMatch"),
						Translation.Get("InventorySkeletonNotMatchToUse"), Constants.NoticeType.Warning);
					return;
				}
			}

			// A Cooldown of 1 or more counts as ready: the item is used and the inventory window
			// closes.
			if (_item.Cooldown >= 1)
			{
				_item.Use();
				UIManager.InventoryWin.Hide();
				return;
			}
			
			UIAudioBaseInternal.PlayError();
			HintManager.ShowNotification("Item on cooldown", $"You cannot use that item right now.", Constants.NoticeType.Warning);
			return;
		}

		// For unusable items, 0 means never usable and values below 1 mean still cooling down; 1
		// or more shows no message.
		var cd = _item.Cooldown;
		if (cd == 0)
		{
			HintManager.ShowNotification("Cannot use that item", $"You cannot use that item.", Constants.NoticeType.Warning);
			return;
		}

		if (cd < 1)
		{
			HintManager.ShowNotification($"Item on cooldown", $"You cannot use that item right now.", Constants.NoticeType.Warning);
			return;
		}
	}

	public void RateBtnOnClick()
	{
		gameObject.SetActive(false);
		
		if (_item == null) return;
		
		RatingPanelObj.SetActive(true);
		// Each opening resets the score to 5 together with the default toggle.
		_ratingScore = 5;
		DefaultRatingToggle.isOn = true;
	}

	public void DeleteBtnOnClick()
	{
		gameObject.SetActive(false);
		
		if (_item == null) return;
		// The callbacks read the _item field when they run, after confirmation and the server
		// reply, and only response code 1 removes the item from the window.
		ConfirmWinBaseInternal.Instance.Show(() =>
		{
			AppBootstrap.DeleteCustomItem(_item.PlayerItemID, (response) =>
			{
				if (response.Code == 1)
				{
					UIManager.InventoryWin.ItemOnDelete(_item);
				}
			});
		},
		null, 
		"",
		Translation.Get("InventoryDeleteConfirm"),
		Translation.Get("ButtonContinue"), "");
	}

	public void Toggle1OnClick()
	{
		_ratingScore = 1;
	}

	public void Toggle2OnClick()
	{
		_ratingScore = 2;
	}

	public void Toggle3OnClick()
	{
		_ratingScore = 3;
	}

	public void Toggle4OnClick()
	{
		_ratingScore = 4;
	}

	public void Toggle5OnClick()
	{
		_ratingScore = 5;
	}

	public void RatingOKBtnOnClick()
	{
		RatingPanelObj.SetActive(false);
		
		AppBootstrap.RateCustomItem(_item.PlayerItemID, _ratingScore, (response) =>
		{
			// Both outcomes report success; code 0 shows the server's message when it has one.
			if (response.Code == 0)
			{
				HintManager.ShowNotification(Translation.Get("GeneralInfo"), string.IsNullOrEmpty(response.Message) ? Translation.Get("InventoryRateSuccess") : response.Message, Constants.NoticeType.Info);
			}
			else
			{
				HintManager.ShowNotification(Translation.Get("GeneralInfo"), Translation.Get("InventoryRateSuccess"), Constants.NoticeType.Info);
			}
		});
	}
}
