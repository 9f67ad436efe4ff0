/*
 * Tree view state: entries grouped per category, plus the current selection and scroll offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUITree {
	public readonly Dictionary<GUITreeCategory, List<GUITreeEntry>>Entries = new Dictionary<GUITreeCategory, List<GUITreeEntry>>();
	public GUITreeEntry SelectedEntry;
	public Vector2 ScrollPosition;
}
