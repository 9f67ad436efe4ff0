/// <summary>
/// SpacePortal primary version
/// </summary>
public static class UpdateVersion
{
    public static int ReleaseVersion
    {
        get
        {
			// A positive build version wins; zero or a negative value falls back to the fixed 710.
			if (BuildVersionCoreBaseInternal.BuildVersion > 0)
				return BuildVersionCoreBaseInternal.BuildVersion;
			return 710;
        }
    }
}
