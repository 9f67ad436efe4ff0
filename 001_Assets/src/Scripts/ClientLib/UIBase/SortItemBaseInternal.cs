/*
 * A sortable column header: SetIconDirection shows either, both or neither arrow, with the
 * background on only while an arrow is visible.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class SortItemBaseInternal : MonoBehaviour
{
	public Text ItemText;
	public Image BackgroundImg;
	public Image UpIcon;
	public Image DownIcon;

	public bool IsAscSorted = true;

	public void Dispose()
	{
		DestroyObject(gameObject);
	}

	public void SetIconDirection(bool up, bool down)
	{
		UpIcon.gameObject.SetActive(up);
		DownIcon.gameObject.SetActive(down);
		BackgroundImg.enabled = up || down;
	}
}
