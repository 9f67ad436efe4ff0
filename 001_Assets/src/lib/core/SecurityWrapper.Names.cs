public static partial class SecurityWrapper
{
    /// <summary>
    /// Forwards the string unchanged to EncodeBase64 and returns its result.
    /// </summary>
    public static string EncodeToBase64(string source)
    {
        return EncodeBase64(source);
    }
}
