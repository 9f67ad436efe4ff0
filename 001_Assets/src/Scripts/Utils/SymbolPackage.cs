using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class SymbolPackage : ScriptableObject
{
    public enum SymbolCategory
    {
        Logos,
        Symbols,
        Tribal,
        Characters
    }

    [SerializeField]
    public Sprite CoverSprite;

    [SerializeField]
    public SymbolCategory Category;

    [SerializeField]
    public Sprite[] Decals;

#if UNITY_EDITOR
    [MenuItem("Space/Content/Decals/Create Decal Package")]
    public static void CreateDecalPackage()
    {
        ScriptableObjectUtility.CreateAsset<SymbolPackage>("Assets/Artist Project/Decals/Packs", "");
    }
#endif

}
