using UnityEditor;
using UnityEngine;

/// <summary>
/// Quest inspector: the quest's fields, and a button that opens them in the branched quest editor.
/// </summary>
[CustomEditor(typeof(QuestDesignerBaseInternal), true)]
public class QuestDesignerEditor : Editor
{
    public override void OnInspectorGUI ()
    {
        if (GUILayout.Button("Open Quest Editor", GUILayout.Height(30))) {
            BranchedQuestWindow.ShowEditor((QuestDesignerBaseInternal) target);
        }
        DrawDefaultInspector();
    }
}
