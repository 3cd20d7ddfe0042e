/*
 * Removes control and whitespace characters from a raw card string, then drops a leading non-hex
 * prefix when at least six hex digits follow it.
 */
using System.Linq;

namespace KioskWinAppV2.Utils
{
    public static class Usb88CardNumber
    {
        public static string Normalize(string raw)
        {
            if (string.IsNullOrEmpty(raw))
                return "";
            var filtered = new string(raw.Where(c => !char.IsControl(c) && !char.IsWhiteSpace(c)).ToArray());
            var i = 0;
            while (i < filtered.Length && !Uri.IsHexDigit(filtered[i]))
                i++;
            var from = filtered[i..];
            // For example, ";0012AB34" gives i = 1 and returns "0012AB34". Any other input comes
            // back only filtered.
            if (i > 0 && from.Length >= 6 && from.All(Uri.IsHexDigit))
                return from;
            return filtered;
        }
    }
}
