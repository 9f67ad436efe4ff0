public static partial class BuildVersionCoreBaseInternal
{
    // A version number as the user reads it: 710 is "7.1.0".
    public static string GetVersionString(int version)
    {
        return string.Join(".", version.ToString().ToCharArray());
    }

    public static string BuildVersionDisplayString
    {
        get { return GetVersionString(BuildVersion); }
    }
}
