/*
 * A searchable drop-down list built from copies of a hidden template item. Init clears earlier
 * copies, sizes the grid and clones the template once per item, wiring each clone to
 * ItemOnSelected. Typing in SelectedInput or pressing the down button filters the clones through
 * SearchList, which resizes the grid to the visible count and opens the panel. Picking an item
 * writes it to the input and the Selected properties, closes the panel and raises OnItemSelected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[AddComponentMenu("")]
public class SWDropDownListBaseInternal : MonoBehaviour
{
	public Scrollbar ListScrollbar;
	public GameObject ListItemOriginalObj;
	public GridLayoutGroup ListGridGroup;
	public GameObject ListPanelObj;
	public InputField SelectedInput;
	public RectTransform ListGridGroupRect;

	public string SelectedContent { get; private set; }
	public int SelectedId { get; private set; }

	List<ListItemBaseInternal> _list;

	public UnityEvent OnItemSelected;

	public void Init(string[] items, string selectedContent = "")
	{
		ClearList();
		// SelectedId stays -1 unless an item equals selectedContent. With duplicates the last
		// match wins, and the input is filled only on a match.
		SelectedId = -1;

		// Cells are stretched to the grid's width, and the height is cell height times item count,
		// so 5 cells of 30 give 150.
		ListGridGroup.cellSize = new Vector2(ListGridGroupRect.rect.width, ListGridGroup.cellSize.y);
		ListGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ListGridGroup.cellSize.y * items.Length);

		for (int i = 0; i < items.Length; i++)
		{
			if (selectedContent == items[i])
			{
				SelectedId = i;
			}

			GameObject obj = Instantiate(ListItemOriginalObj);
			obj.transform.SetParent(ListItemOriginalObj.transform.parent, false);

			ListItemBaseInternal listItem = obj.GetComponent<ListItemBaseInternal>();
			if (listItem != null)
			{
				listItem.Init(items[i], i, ItemOnSelected);
				_list.Add(listItem);
			}
		}

		if(SelectedId == -1)
			SelectedInput.text = SelectedContent = "";
		else
			SelectedInput.text = SelectedContent = selectedContent;

		ListPanelObj.SetActive(false);
	}

	public void Init(Dictionary<int, string> items, int selectedId = -1)
	{
		ClearList();
		// Unlike the array overload, selectedId is kept even when no key matches; IDs are
		// dictionary keys, not positions.
		SelectedId = selectedId;

		ListGridGroup.cellSize = new Vector2(ListGridGroupRect.rect.width, ListGridGroup.cellSize.y);
		ListGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ListGridGroup.cellSize.y * items.Count);

		SelectedInput.text = SelectedContent = "";
		foreach (var item in items)
		{
			if (selectedId == item.Key)
			{
				SelectedInput.text = SelectedContent = item.Value;
			}
			GameObject obj = Instantiate(ListItemOriginalObj);
			obj.transform.SetParent(ListItemOriginalObj.transform.parent, false);

			ListItemBaseInternal listItem = obj.GetComponent<ListItemBaseInternal>();
			if (listItem != null)
			{
				listItem.Init(item.Value, item.Key, ItemOnSelected);
				_list.Add(listItem);
			}
		}

		ListPanelObj.SetActive(false);
	}

	public void ItemOnSelected(string selectedContent, int selectedId)
	{
		SelectedInput.text = SelectedContent = selectedContent;
        SelectedId = selectedId;

        ListPanelObj.SetActive(false);

		if(OnItemSelected != null)
		{
			OnItemSelected.Invoke();
		}
	}

	public void DownBtnOnClicked()
	{
		// On opening, SearchList runs with an empty string, which shows every item.
		ListPanelObj.SetActive(!ListPanelObj.activeSelf);
		if (ListPanelObj.activeSelf)
		{
			SearchList();
		}
	}

	public void InputValueOnChanged()
	{
		SearchList(SelectedInput.text);
	}

	public void InputEndEdit()
	{
		SearchList(SelectedInput.text);
	}

	void SearchList(string searchStr = "")
	{
		int count = 0;
		for (int i = 0; i < _list.Count; i++)
		{
			// This is a case-insensitive substring match: "ap" shows "Apple" and "Grape", hides
			// "Banana", and shrinks the grid to two cells.
			bool isActive = string.IsNullOrEmpty(searchStr) || _list[i].ItemText.text.ToLower().Contains(searchStr.ToLower());
			_list[i].gameObject.SetActive(isActive);
			if (isActive)
			{
				count++;
			}
		}

		ListGridGroupRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ListGridGroup.cellSize.y * count);
		ListPanelObj.SetActive(true);
	}

	void ClearList()
	{
		// The first call hides the template and creates the list; later calls destroy the previous
		// clones. The template is never in the list.
		if (_list == null)
		{
			ListItemOriginalObj.SetActive(false);
			_list = new List<ListItemBaseInternal>();
		}
		else
		{
			for (int i = 0; i < _list.Count; i++)
			{
				_list[i].Dispose();
			}
			_list.Clear();
		}
	}
}
