#if UNITY_EDITOR
using UnityEditor;
using UnityEngine;

public static class ScriptableObjectUtility
{
    public static T CreateAsset<T>(string folder, string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        AssetDatabase.CreateAsset(asset, string.IsNullOrEmpty(name) ? AssetDatabase.GenerateUniqueAssetPath(folder + "/New " + typeof(T).Name + ".asset") : folder + "/" + name + ".asset");
        AssetDatabase.SaveAssets();
        Selection.activeObject = asset;
        return asset;
    }
}
#endif
