/*
 * Tree entry pairing a display label with arbitrary attached data.
 */
using UnityEngine;

public class GUITreeEntry {
	public object Data;
	public string Label;
}
