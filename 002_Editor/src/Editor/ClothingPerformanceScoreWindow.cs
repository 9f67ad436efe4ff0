/*
 * Declares an editor window type that has no members of its own.
 */
using UnityEngine;
using UnityEditor;

class ClothingPerformanceScoreWindow : EditorWindow
{
}
