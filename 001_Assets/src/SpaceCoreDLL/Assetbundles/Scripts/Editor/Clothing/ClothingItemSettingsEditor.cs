using UnityEditor;
using UnityEngine;

// The clothing item's inspector: its settings, and the authoring steps (prepare, auto-rig to the avatar skeleton, reset for re-skinning).
[CustomEditor(typeof(ClothingItemSettingsBaseInternal), true)]
public class ClothingItemSettingsEditor : Editor
{
    public override void OnInspectorGUI()
    {
        ClothingItemSettingsBaseInternal item = (ClothingItemSettingsBaseInternal)target;
        DrawDefaultInspector();
        if (GUILayout.Button("Prepare"))
            Debug.Log(item.name + (item.Prepare() ? " is prepared" : " could not be prepared"));
        if (GUILayout.Button("Convert to Skinned"))
            item.ConvertToSkinned();
        if (GUILayout.Button("Reset for Re-skin"))
            item.ResetForReSkin();
    }
}
