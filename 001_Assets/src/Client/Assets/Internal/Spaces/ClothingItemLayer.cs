/// <summary>
/// Layer a clothing item is worn on; items on an outer layer hide the occluded parts of the layers beneath.
/// </summary>
public enum ClothingItemLayer : byte
{
    Underwear,
    Regular,
    Outerwear
}
