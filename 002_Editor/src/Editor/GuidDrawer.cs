/*
 * Draws a string field marked with NetworkGUID as read-only, with a New button beside it that
 * overwrites the value with a fresh GUID.
 */
using UnityEngine;
using UnityEditor;

[CustomPropertyDrawer(typeof(NetworkGUID))]
public class GUIDDrawer : PropertyDrawer
{
    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
    {
        EditorGUI.BeginProperty(position, label, property);
        Rect lblRect = new Rect(position.x, position.y, position.width - 55, position.height);
        // The field gets the full width minus 55, which leaves a 5-pixel gap before the 50-pixel
        // button.
        Rect buttonRect = new Rect(position.x + lblRect.width + 5, position.y, 50, position.height);
        if (GUI.Button(buttonRect, "New"))
        {
            // The N format writes the GUID as 32 hex digits without hyphens.
            property.stringValue = System.Guid.NewGuid().ToString("N");
        }
        GUI.enabled = false;
        EditorGUI.PropertyField(lblRect, property, label);
        GUI.enabled = true;
        EditorGUI.EndProperty();
    }

    public override float GetPropertyHeight(SerializedProperty property, GUIContent label)
    {
        return base.GetPropertyHeight(property, label);
    }
}
