using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class SceneObjectDatabaseBaseInternal : MonoBehaviour
{
    public ObjectDatabase Database = new ObjectDatabase();

#if UNITY_EDITOR
    [MenuItem("Space/Tools/Debug/Rebuild Object DB")]
#endif
    static void RebuildAll()
    {
        foreach (var db in FindObjectsOfType<SceneObjectDatabaseBaseInternal>()) db.Rebuild();
    }

    public void Rebuild()
    {
        if (Database != null)
        {
            Database.RebuildFromScene();
        }
    }
}
