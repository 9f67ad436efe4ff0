/*
 * A list row. Init fills the text, stores the ID and callback, and shows the row; a click passes
 * the current text and ID back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ListItemBaseInternal : MonoBehaviour
{
	public Text ItemText;

	private int _id;
	private Action<string, int> _onSelected;

	public void Init(string content, int id, Action<string, int> onSelected)
	{
		ItemText.text = content;
		_id = id;
		_onSelected = onSelected;
		gameObject.SetActive(true);
	}

	public void ItemBtnOnClick()
	{
		if (_onSelected != null)
		{
			_onSelected(ItemText.text, _id);
		}
	}

	public void Dispose()
	{
		DestroyObject(gameObject);
	}
}
