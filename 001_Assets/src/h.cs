/*
 * Tree category with a display label and an expanded/collapsed flag.
 */
using UnityEngine;

public class GUITreeCategory {
	public string Label;
	public bool Open;
}
