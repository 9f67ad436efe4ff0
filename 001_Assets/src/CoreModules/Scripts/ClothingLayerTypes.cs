/// <summary>
/// How a customisation layer or decal of a clothing item is coloured.
/// </summary>
public enum ClothingCustomisationLayerType
{
	Master,
	Tint,
	Fixed
}

/// <summary>
/// Algorithm used to weight an imported clothing mesh to the skeleton.
/// </summary>
public enum ClothingAutoWeightMode
{
	Manual,
	NearestBone,
	Heat
}

/// <summary>
/// Which core bones an automatically weighted item follows.
/// </summary>
public enum ClothingAutoWeightType
{
	TypicalClothing,
	Dress
}

/// <summary>
/// The skin layer that a tattoo or make-up layer is drawn onto.
/// </summary>
public enum ClothingSkinLayerType
{
	Tattoo,
	Makeup,
	Body
}

/// <summary>
/// How a layer texture is blended onto the layers beneath it.
/// </summary>
public enum TextureBlendMode
{
	Masked,
	Multiply,
	Additive,
	Overlay
}

/// <summary>
/// Where a skin layer takes its mask from.
/// </summary>
public enum ClothingSkinLayerMaskMode
{
	UseAlbedoAlpha,
	UseAlbedoAlphaIgnoringAlbedo
}
