using System;
using System.Text;

/// <summary>
/// Helper functions for text handling
/// </summary>
internal class Utility
{
    /// <summary>
    /// Decodes a Base64 string that holds Unicode text
    /// </summary>
    /// <param name="value">Base64 text</param>
    /// <returns>Decoded text</returns>
    internal static string DecodeBase64Unicode(string value)
    {
        // Throws FormatException on malformed Base64; the bytes are read as UTF-16 little-endian.
        byte[] bytes = Convert.FromBase64String(value);
        string text = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
        return text;
    }
}
