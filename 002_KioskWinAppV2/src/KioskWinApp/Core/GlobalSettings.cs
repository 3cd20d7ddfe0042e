/*
 * Holds application-wide values in static properties and keeps AppSettingGlobal in settings.json
 * under the application folder, written and read as JSON with Newtonsoft.Json; SaveSettings
 * overwrites the whole file.
 */
using KioskWinApp.Models;
using KioskWinApp.Static;
using Newtonsoft.Json;
using System.IO;

namespace KioskWinApp.Core
{
    public static class GlobalSettings
    {
        public static AppSetting AppSettingGlobal { get; set; } = new AppSetting();
        public static bool AutoStart { get; set; } = true;
        public static string EndPointUrl { get; set; }
        public static string SocketUrl { get; set; }
        public static string ErrorLine { get; set; }

        public static void SaveSettings()
        {
            var jsonString = JsonConvert.SerializeObject(AppSettingGlobal);
            File.WriteAllText(AppVariable.AppPath + "\\settings.json", jsonString);
        }
        public static void LoadSettings()
        {
            // Without the file, the default instance created at type initialization stays in
            // place, so a first run starts with an empty device list.
            if (File.Exists(AppVariable.AppPath + "\\settings.json"))
            {
                AppSettingGlobal = JsonConvert.DeserializeObject<AppSetting>(File.ReadAllText(AppVariable.AppPath + "\\settings.json"));
            }
        }
    }
}
