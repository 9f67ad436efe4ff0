using System;
using System.Text;

/// <summary>
/// Simple wrapper around base 64 encoding and decoding
/// </summary>
public static partial class SecurityWrapper
{
    /// <summary>
    /// Encode a string using base 64
    /// </summary>
    public static String EncodeBase64(String source)
    {
        Encoding encoding = System.Text.Encoding.UTF8;
        String newsource = "";
        byte[] encode = encoding.GetBytes(source);
        try
        {
            newsource = Convert.ToBase64String(encode);
        }
        catch (Exception)
        {
            newsource = source;
        }
        return newsource;
    }

    /// <summary>
    /// Decode a string using base 64
    /// </summary>
    public static String DecodeBase64(String source)
    {
        Encoding encoding = System.Text.Encoding.UTF8;
        String newsource = "";
        try
        {
            newsource = encoding.GetString(Convert.FromBase64String(source));
        }
        catch (Exception)
        {
            newsource = source;
        }
        return newsource;
    }
}
