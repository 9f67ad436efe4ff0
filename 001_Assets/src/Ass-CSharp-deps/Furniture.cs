/*
 * Serializable furniture entry: ID, name and the path of its asset.
 */
using System;

[Serializable]
public class Furniture
{
    public int ID;

    public string Name;

    public string AssetPath;
}
