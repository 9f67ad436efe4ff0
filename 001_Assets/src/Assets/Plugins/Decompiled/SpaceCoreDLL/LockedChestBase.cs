/*
 * Makes an object a clickable chest that opens only if the inventory holds an item whose ItemID
 * equals KeyID. A click sends that entry's player item ID with RecipeID to the crafting call. On
 * success it plays the object's animation and shows a notice for silver or a new item. Without the
 * key it shows a hint and plays an error sound.
 */
using System.Linq;
using App;
using UnityEngine;

[AddComponentMenu("")]
public class LockedChestBaseInternal : MonoBehaviour
{
	public int KeyID;

	public int RecipeID;

	public void Start()
	{
		ClickableBaseInternal clickableBaseInternal = ((Component)this).gameObject.AddComponent<ClickableBaseInternal>();
		clickableBaseInternal.OnClick = Clicked;
	}

	private void AnimateOpen()
	{
		Animation animation = ComponentFinder.AskForAnimation((Component)this);
		float length = animation.clip.length;
		animation.Play();
		// The object is hidden ten seconds after the clip ends; e.g. a 2 s clip hides it after 12
		// s.
		LeanTween.delayedCall(((Component)this).gameObject, length + 10f, () =>
		{
			((Component)this).gameObject.SetActive(false);
		});
	}

	private void Clicked()
	{
		PlayerInventoryItem playerInventoryItem = Session.Inventory.FirstOrDefault((PlayerInventoryItem pi) => pi.ItemID == KeyID);
		if (playerInventoryItem != null)
		{
			AppBootstrap.ResolveCrafting(RecipeID, playerInventoryItem.PlayerItemID.ToString(), delegate(GameReward reward)
			{
				AnimateOpen();
				if (reward.RewardType == (int)GameReward.GameRewardType.SILVER)
				{
					HintManager.ShowNotice("Recieved Item", "You got " + reward.RewardValue + " " + Constants.SilverName, Constants.NoticeType.Info);
				}
				if (reward.RewardType == (int)GameReward.GameRewardType.GAMEITEM)
				{
					Session.Inventory.Refresh();
					HintManager.ShowNotice("Recieved Item", "You got a new item", Constants.NoticeType.Info);
				}
			}, delegate(GenericResponse response)
			{
				UIBaseInternal.ShowHelpTip("Error!", response.Message, 10f);
			});
		}
		else
		{
			UIBaseInternal.ShowHelpTip("Need a key", "This item requires a key to open!", 10f);
			UIAudioBaseInternal.PlayError();
		}
	}
}
