using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a text asset line by line (NGUI's localisation reader).
/// </summary>
public class ByteReader
{
    private readonly string _text;

    public ByteReader(TextAsset asset)
    {
        _text = asset == null ? "" : Encoding.UTF8.GetString(asset.bytes).TrimStart('\uFEFF');
    }

    /// <summary>
    /// "key = value" lines; empty lines and "//" comments are skipped, "\n" in a value becomes a line break.
    /// </summary>
    public Dictionary<string, string> ReadDictionary()
    {
        var dict = new Dictionary<string, string>();
        using (var reader = new StringReader(_text))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("//")) continue;
                int split = line.IndexOf('=');
                if (split <= 0) continue;
                dict[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
            }
        }
        return dict;
    }
}
