using Business.Models;
using KioskWinAppV2.Models.Db;
using KioskWinAppV2.Services.DeviceConnectionService.Abstract;
using System.Collections.Generic;

namespace KioskWinAppV2.Models
{
    /// <summary>
    /// Serialized as a whole into the encoded settings.json by SaveSettings, so new properties are
    /// persisted automatically.
    /// </summary>
    public class SettingVariables
    {
        public bool IsLoadAppSettingFile { get; set; } = false;
        public bool UseFelicaMethod { get; set; } = false;
        public string EndPointUrl { get; set; } = $"https://api.kiosk-server.example/api";
        public string SocketUrl { get; set; } = "https://api.kiosk-server.example/kiosk";
        public bool IsKioskApp { get; set; } = true;
        public bool EnabledDatabase { get; set; } = false;
        /// <summary>
        /// Wait time in seconds.
        /// </summary>
        public int ConnectNetworkWaitSecond { get; set; } = 1;

        public bool IsCheckingConn { get; set; } = false;
        public string CompanyName { get; set; } = "TestKurum";
        public Client Client { get; set; } = new Client();
        public List<ReaderDevice> Devices { get; set; } = new List<ReaderDevice>();
        
        public List<AppParameter> AppParameters { get; set; } = new List<AppParameter>();
    }
}
