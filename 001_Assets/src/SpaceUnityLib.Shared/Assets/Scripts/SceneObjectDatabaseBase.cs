using UnityEngine;
using UnityEditor;

public class SceneObjectDatabaseBaseInternal : MonoBehaviour
{
    public ObjectDatabase Database = new ObjectDatabase();

    [MenuItem("Space/Tools/Debug/Rebuild Object DB")]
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
