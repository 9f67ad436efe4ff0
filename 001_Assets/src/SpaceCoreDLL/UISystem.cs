/*
 * Declares an internal static class with no members.
 */
namespace ValviVik.Teldevik.Utility
{
	internal static class UISystem
	{
	}
}
