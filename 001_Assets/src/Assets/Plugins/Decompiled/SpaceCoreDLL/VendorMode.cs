/*
 * Two enums, vendor modes and vendor activation modes, with two values each.
 */
namespace SpaceUnityLib
{
	public enum VendorMode
	{
		SingleItem,
		Catalogue
	}

	public enum VendorActivationMode
	{
		Click,
		None
	}
}
