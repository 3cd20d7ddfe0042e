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
        public string EndPointUrl { get; set; } = "https://webapi.kiosk.example/api/";
        public string SocketUrl { get; set; } = "https://socket.kiosk.example";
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

        /// <summary>
        /// The local SQLite database ("Data Source=...SolveRen.db;"), set at every start.
        /// </summary>
        public string ConnectionString { get; set; }
        public string DbName { get; set; }
        /// <summary>
        /// The school code the login filled in; SettingForm keys login and logout on it.
        /// </summary>
        public string SchoolCode { get; set; }
        public bool ModuleIsSignalServer { get; set; } = false;
        public string SocketLocalKioskUrl { get; set; } = "";
        public bool CaptureParentWebCam { get; set; } = false;
        /// <summary>
        /// The moniker of the chosen camera.
        /// </summary>
        public string CaptureParentWebCamId { get; set; }
        public bool PasswordEntryActive { get; set; } = false;
        public bool FirstLogin { get; set; } = false;
        /// <summary>
        /// How often the data sync runs, in milliseconds (a timer interval, so above 0).
        /// </summary>
        public int SyncTimeMilisecond { get; set; } = 600000;
        /// <summary>
        /// Wait screen layout, kept as Point.ToString() / Size.ToString() text.
        /// </summary>
        public string WaitLogoPosition { get; set; }
        public string WaitLogoSize { get; set; }
        public string WaitCommandPosition { get; set; }
        public string WaitCommandFontSize { get; set; }
        public string WaitCommandText { get; set; }
        public int OnlineListHeight { get; set; }
        public bool IsTopmostAppDisable { get; set; } = false;
        public bool EnabledDatabaseV2 { get; set; } = false;
        public bool PlaySound { get; set; } = true;
        public bool BilgisayariKapatAktif { get; set; } = false;
        /// <summary>
        /// "HH:mm", the time the computer is shut down when BilgisayariKapatAktif is set.
        /// </summary>
        public string BilgisayariKapatSaat { get; set; } = "18:00";
    }
}
