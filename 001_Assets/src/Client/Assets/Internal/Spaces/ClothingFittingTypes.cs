/// <summary>
/// What fitting does to the layers (surface, below, skin) under a clothing item.
/// </summary>
public enum ClothingFittingMode
{
    Delete,
    PushOnly,
    Ignore
}

/// <summary>
/// The direction in which a clothing item is pushed out of the body.
/// </summary>
public enum ClothingFittingDirection
{
    Normal,
    Outward,
    Upward
}

/// <summary>
/// How loosely a clothing item sits over the layers beneath it.
/// </summary>
public enum ClothingFittingBagginess
{
    Tight,
    Normal,
    Baggy
}

/// <summary>
/// The customisation slots (tabs) that a clothing item's extra pattern offers.
/// </summary>
[System.Flags]
public enum ClothingSlotsType
{
    None = 0,
    Colour = 1,
    Options = 2,
    Paint = 4
}
