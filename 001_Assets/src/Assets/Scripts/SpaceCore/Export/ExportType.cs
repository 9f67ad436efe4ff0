/// <summary>
/// Choice between exporting one bundle or several bundles.
/// </summary>
public enum ExportType
{
    SingleBundle,
    MultiBundle
}
