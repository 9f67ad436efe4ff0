using UnityEngine;

public static class CustomGUI
{
    // A thin full-width line between rows.
    public static void Splitter()
    {
        GUILayout.Box("", GUILayout.ExpandWidth(true), GUILayout.Height(1));
    }
}
