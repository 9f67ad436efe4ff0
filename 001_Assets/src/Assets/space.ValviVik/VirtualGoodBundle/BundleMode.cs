/*
 * Bundle modes: a standard bundle or a collection.
 */
namespace space.ValviVik
{
    public enum BundleMode
    {
        Standard,
        Collection
    }
}
