using UnityEngine;
using UnityEditor;

public static class ScriptableObjectUtility
{
    public static T CreateAsset<T>(string folder, string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        if (string.IsNullOrEmpty(name))
        {
            name = "New " + typeof(T).Name;
        }
        string path = AssetDatabase.GenerateUniqueAssetPath(folder + "/" + name + ".asset");
        AssetDatabase.CreateAsset(asset, path);
        AssetDatabase.SaveAssets();
        Selection.activeObject = asset;
        return asset;
    }
}
