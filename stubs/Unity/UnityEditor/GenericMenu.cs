// Part of the Unity engine stand-in (editor side).
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
	public sealed class GenericMenu
	{
		public delegate void MenuFunction();
		readonly List<KeyValuePair<GUIContent, MenuFunction>> items = new List<KeyValuePair<GUIContent, MenuFunction>>();

		public void AddItem(GUIContent content, bool on, MenuFunction func) { items.Add(new KeyValuePair<GUIContent, MenuFunction>(content, func)); }

		// The stand-in has no pop-up menu: the choice is StandIn.Answers.MenuChoice (index of the item), -1 to pick nothing.
		public void ShowAsContext()
		{
			int i = StandIn.Answers.MenuChoice;
			if (i >= 0 && i < items.Count) items[i].Value?.Invoke();
		}
	}
}
