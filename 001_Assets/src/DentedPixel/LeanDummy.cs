/*
 * A public class with no members, data or behaviour.
 */
namespace DentedPixel
{
	public class LeanDummy
	{
	}
}
