/*
 * Holds process-wide static state: the server addresses, the SignalR hub connection and the loaded
 * SettingVariables. SaveSettings serializes AppSettings to JSON and writes it as settings.json in
 * the application folder, passed through Encode first. LoadSettings reverses this with Decode. It
 * then copies EndPointUrl and SocketUrl out of AppSettings, so these two properties hold nothing
 * useful until LoadSettings has run. Errors in either method are only logged and are not thrown.
 */
using KioskWinAppV2.Models;
using Newtonsoft.Json;
using Serilog;
using System;
using System.IO;
using Microsoft.AspNetCore.SignalR.Client;
using System.Text;
using KioskWinAppV2.Services.DeviceService.Abstract;

namespace KioskWinAppV2.Core
{
    public static class GlobalSetting
    {
        public static string AppVersion { get; set; }
        public static string EndPointUrl { get; set; }
        public static string SocketUrl { get; set; }


public static string ErrorLine { get; set; }

        public static DateTime LastSyncTime { get; set; }

        public static HubConnection? connectionKiosk;

        /// <summary>
        /// The base directory with any trailing slash or backslash removed, so callers can append
        /// "\settings.json" or "\Ayarlar.ini" without doubling the separator.
        /// </summary>
        public static string AppFolderPath_WithoutSeparator = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');

        public static bool ServerRunning { get; set; } = false;
        public static string ServerUrl = "http://*:8080";

        /// <summary>
        /// App Collected Settings Variables
        /// </summary>

        public static bool ThereIsMistake { get; set; } = false;
        public static string HataAdimi { get; set; } = "";

        public static bool AutoStart { get; set; } = true;

        public static SettingVariables AppSettings { get; set; } = new SettingVariables();

        public static bool IsRunnigSync { get; set; } = false;
        public static void SaveSettings()
        {
            try
            {
                var resultJsonText = JsonConvert.SerializeObject(GlobalSetting.AppSettings);
                // Replaces the whole file each time; a failed write is only logged, so the caller
                // cannot tell it failed.
                File.WriteAllText(GlobalSetting.AppFolderPath_WithoutSeparator + $@"\settings.json", Encode(resultJsonText));
            }
            catch (Exception ex)
            {
                Log.Error("SaveSettings hatası: {Message}", ex.Message);
            }
        }
/// <summary>
/// Base64 of the UTF-8 bytes, with the '=' padding removed and '+' and '/' swapped for '&amp;' and
/// '!'; for example "ab" gives "YWI=", which becomes "YWI".
/// </summary>
public static string Encode(string text)
{
    return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text))
        .TrimEnd('=').Replace('+', '&').Replace('/', '!');
}

public static string Decode(string text)
{
    text = text.Replace('!', '/').Replace('&', '+');
    // Restores the padding that Encode removed, based on the length mod 4; "YWI" has length 3 and
    // gets one "=". A remainder of 1 never comes from Encode output.
    switch (text.Length % 4)
    {
        case 2: text += "=="; break;
        case 3: text += "="; break;
    }
    return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(text));
}
public static void LoadSettings()
        {
            try
            {
                if (File.Exists(GlobalSetting.AppFolderPath_WithoutSeparator + $@"\settings.json"))
                {
                    var jsonFile = File.ReadAllText(GlobalSetting.AppFolderPath_WithoutSeparator + $@"\settings.json");
                    // A blank file resets to defaults; when the file is missing, the current
                    // AppSettings are kept unchanged.
                    if (string.IsNullOrWhiteSpace(jsonFile))
                    {
                        GlobalSetting.AppSettings = new SettingVariables();
                    }
                    else
                    {
                        GlobalSetting.AppSettings = JsonConvert.DeserializeObject<SettingVariables>(Decode(jsonFile));
                        // Set only after a successful decode and parse, so it tells whether the
                        // settings came from the file.
                        GlobalSetting.AppSettings.IsLoadAppSettingFile = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("LoadSettings hatası: {Message}", ex.Message);
            }
            // The web API and socket host addresses come from the settings.
            GlobalSetting.EndPointUrl = GlobalSetting.AppSettings.EndPointUrl;
            // Runs even after a caught load error, copying whatever AppSettings holds at that
            // point.
            GlobalSetting.SocketUrl = GlobalSetting.AppSettings.SocketUrl;
        }



    }
}
