/*
 * Header row for a collapsible friends group: a click flips IsOpened, swaps the arrows to match
 * and re-shows the friends window, while SetName syncs the arrows and shows the row.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class FriendsCategoryBaseInternal : MonoBehaviour
{
	public Text NameTxt;
	public GameObject DownArrow;
	public GameObject RightArrow;
	public bool IsOpened;

	public void CategoryOnClick()
	{
		IsOpened = !IsOpened;
		DownArrow.SetActive(IsOpened);
		RightArrow.SetActive(!IsOpened);

		UIManager.FriendsWin.Show();
	}

	public void SetName(string name)
	{
		NameTxt.text = name;

		DownArrow.SetActive(IsOpened);
		RightArrow.SetActive(!IsOpened);

		gameObject.SetActive(true);
	}

	public void Dispose()
	{
		DestroyObject(gameObject);
	}
}
