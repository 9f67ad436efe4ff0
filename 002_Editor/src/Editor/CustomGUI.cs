using UnityEngine;

public static class CustomGUI
{
    // A thin full-width line between rows.
    public static void Splitter()
    {
        GUILayout.Box("", GUILayout.ExpandWidth(true), GUILayout.Height(1));
    }

    // A full-height line of the given width between columns.
    public static void SplitterHoriz(int width)
    {
        GUILayout.Box("", GUILayout.Width(width), GUILayout.ExpandHeight(true));
    }
}
