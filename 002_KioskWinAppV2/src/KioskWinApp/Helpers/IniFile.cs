/*
 * Reads and writes values in Ayarlar.ini under the application folder through the kernel32 private
 * profile functions, addressed by section and key.
 */
using KioskWinApp.Static;
using System.Runtime.InteropServices;
using System.Text;

namespace KioskWinApp.Helpers
{
    public static class IniFile
    {
        /// <summary>
        /// Public and writable, so callers can point both methods at another file before calling
        /// them.
        /// </summary>
        public static string filePath = AppVariable.AppPath + @"\Ayarlar.ini";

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
            // The 2255-character buffer cuts off longer values, and a missing key returns the
            // empty default.
            var düzen = new StringBuilder(2255);
            GetPrivateProfileString(bölüm, başlık, "", düzen, 2255, filePath);

            return düzen.ToString();
        }
    }
}
