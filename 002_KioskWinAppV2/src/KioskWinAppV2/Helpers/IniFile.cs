/*
 * Reads and writes keys in Ayarlar.ini in the application folder through the Win32 private-profile
 * functions. Sections and keys are passed through unchanged.
 */
using System.Runtime.InteropServices;
using System.Text;
using KioskWinAppV2.Core;
namespace KioskWinAppV2.Helpers
{
    public static class IniFile
    {
        public static string filePath = GlobalSetting.AppFolderPath_WithoutSeparator + "\\Ayarlar.ini";

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string bölüm, string başlık, string değer, string dosyayolu);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string bölüm, string başlık, string bağıntı, System.Text.StringBuilder düzen, int boyut, string dosyayolu);

        public static void Write(string bölüm, string başlık, string değer)
        {
            WritePrivateProfileString(bölüm, başlık, değer, filePath);
        }

        public static string Read(string bölüm, string başlık)
        {
            // The value is read into a fixed 2255-character buffer, so longer values come back cut
            // short.
            System.Text.StringBuilder düzen = new System.Text.StringBuilder(2255);
            // The default is "", so a missing section or key reads as an empty string.
            GetPrivateProfileString(bölüm, başlık, "", düzen, 2255, filePath);
            return düzen.ToString();
        }
    }
}
