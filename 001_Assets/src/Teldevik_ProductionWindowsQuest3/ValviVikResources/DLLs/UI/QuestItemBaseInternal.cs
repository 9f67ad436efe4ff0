/*
 * Shows one quest entry, sizing its height from the description length so a list can stack entries
 * with MoveItem.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

[AddComponentMenu("")]
public class QuestItemBaseInternal : MonoBehaviour
{
	//- Attribute(s) -

	public Button CancelBtn;

	public Text TitleTxt;
	public Text DescriptionTxt;
	public int QuestId;
	public RectTransform ItemRect;
	public float Height;

    #region Button(s)
    public void CancelBtnOnClick()
    {
    }
    #endregion

    #region Method(s) -
    /// <summary>
    /// Inits the quest item and sizes it to fit the description
    /// </summary>
    public float Init(int questId, string title, string description, int charactersPerLine = 15, int lineHeight = 20)
	{
		Height = ItemRect.rect.height;

		QuestId = questId;
		TitleTxt.text = title;
		DescriptionTxt.text = description;
		// Lines are the ceiling of length / charactersPerLine. With 31 characters at 15 per line,
		// that gives 3 lines, so the height is 3*20+32 = 92. An empty description gives 32.
		this.Height = (description.Length % charactersPerLine > 0 ? description.Length / charactersPerLine + 1 : description.Length / charactersPerLine) * lineHeight + 32;
		ItemRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Height);

		gameObject.SetActive(true);

		return Height;
    }

	/// <summary>
	/// Dispose this instance.
	/// </summary>
	public void Dispose()
	{
		DestroyObject(gameObject);
	}

	public void MoveItem(float height)
	{
        // Shifts the item down by height in world units.
        ItemRect.position = new Vector3(ItemRect.position.x, ItemRect.position.y - height, ItemRect.position.z);
    }
    #endregion
}
