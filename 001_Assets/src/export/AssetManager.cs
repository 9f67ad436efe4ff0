using System.Collections.Generic;
using UnityEngine;

// The decals offered for painting clothes, by sprite name: those of the decal packs shipped in Resources/Decals.
public static class AssetManager
{
    private static Dictionary<string, Sprite> _decals;

    public static Dictionary<string, Sprite> RegisteredDecals
    {
        get
        {
            if (_decals == null)
            {
                _decals = new Dictionary<string, Sprite>();
                foreach (SymbolPackage pack in Resources.LoadAll<SymbolPackage>("Decals"))
                    foreach (Sprite decal in pack.Decals)
                        if (decal != null) _decals[decal.name] = decal;
            }
            return _decals;
        }
    }

    public static Sprite GetDecal(string id)
    {
        Sprite decal;
        return RegisteredDecals.TryGetValue(id, out decal) ? decal : null;
    }
}
