/*
 * Runs the kiosk's main screen. It loads settings, starts the webcam, connects the card readers
 * and the SignalR hubs, and turns each card read into a lookup. The constructor calls
 * LoadAppSettingFile before InitializeComponent because that step fills GlobalSetting.AppSettings
 * and _clientModel without touching controls. LoadAppSettingFileInitial and ReLoadLocationSetting
 * run afterwards because they place controls, start the camera and queue the reader connections.
 * Reader services raise events on their own threads, and a read goes through TryStartCardProcess
 * to CardReadAsync on a pool task, gated by _cardGate. The applicationExit flag, set during
 * startup, is checked in Form1_Shown, which then ends the process.
 */
#nullable disable
using AForge.Video;
using AForge.Video.DirectShow;
using Business.Core;
using Business.DapperRepository.Core;
using Business.Enum;
using Business.Models;
using Business.Services;
using Dapper;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using KioskWinAppV2.Models;
using KioskWinAppV2.Repository;
using KioskWinAppV2.Services.DeviceService;
using KioskWinAppV2.Services.DeviceService.Abstract;
using KioskWinAppV2.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Serilog;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Utilities;
using ListBox = System.Windows.Forms.ListBox;

namespace KioskWinAppV2.Views
{
    public partial class HomeKioskForm : Form
    {
        private readonly ImageUploader _imageUploader;
        private readonly ClientManager clientManager;
        private IHost host;
        /// <summary>
        /// Set during LoadAppSettingFileInitial when the settings file was not loaded or this is
        /// the first login; Form1_Shown then kills the process.
        /// </summary>
        private bool applicationExit;
        /// <summary>
        /// These three folders are created by LoadAppSettingFile before GlobalSetting.LoadSettings
        /// runs.
        /// </summary>
        private string pathTools = GlobalSetting.AppFolderPath_WithoutSeparator + "\\Tools";
        private string pathTemp = GlobalSetting.AppFolderPath_WithoutSeparator + "\\Temp";
        private string captureImagePath = GlobalSetting.AppFolderPath_WithoutSeparator + "\\Temp\\Anons";
        private int connectedRetyCount = 1;
        CancellationTokenSource cancelation = new CancellationTokenSource();
        WMPLib.WindowsMediaPlayer wplayer = new WMPLib.WindowsMediaPlayer();
        private static readonly string DateFormat = "dd.MM.yyyy HH:mm:ss";
        private readonly Action<string> updateDateLabel;
        private bool _shutdownRequested;
        private HubConnection connectionServer;
        /// <summary>
        /// Filled from several pool tasks in ConnectDevice, which lock on the list itself before
        /// adding.
        /// </summary>
        private List<ReaderBaseService> _readerServices = new List<ReaderBaseService>();
        /// <summary>
        /// Replaced with a fresh copy of GlobalSetting.AppSettings.Devices each time
        /// LoadReaderList_JsonFile runs.
        /// </summary>
        private List<ReaderDevice> readerDevices = new List<ReaderDevice>();
        ClientModel _clientModel = new ClientModel();
        private FilterInfoCollection videoDevices;
        /// <summary>
        /// Null while webcam capture is off. ReLoadLocationSetting replaces it when the configured
        /// camera id changes.
        /// </summary>
        private VideoCaptureDevice? videoSource;
        private Bitmap currentFrame;
        private readonly object frameLock = new object();
        private readonly object _listUpdateLock = new();
        private readonly object _signalServerByServerOnlineLock = new();
        private readonly SemaphoreSlim _signalServerSemaphore = new SemaphoreSlim(1, 1);
        private DateTime appStartTime = DateTime.Now;
        /// <summary>
        /// Holds the token of the latest message's pending clear; SetDisplayMessage cancels and
        /// replaces it for each new message.
        /// </summary>
        CancellationTokenSource _messageCancellationTokenSource;
        /// <summary>
        /// Static, so every form instance shares one client; each request times out after 15
        /// seconds.
        /// </summary>
        private static readonly HttpClient _imageDownloadClient = new(new HttpClientHandler())
        { Timeout = TimeSpan.FromSeconds(15) };
        private DateTime lastSyncTime;
        private DateTime nextSyncTime;
        private System.Windows.Forms.Timer countdownTimer;
        private int errorCheckConnectionSignalStateCount;
        private int timeoutCheckConnectionSignalStateCount;
        private bool checkingConnectionSignalState = false;
        private int kapanmaIcinGecenSure;
        private bool designActive = false;
        /// <summary>
        /// Every card read must pass TryBegin before it is processed and is released by End when
        /// processing finishes.
        /// </summary>
        readonly CardReadGate _cardGate = new(3000L, 60000L); 

        private System.ComponentModel.IContainer components;
        private TextBox txtLog;
        private ListView listViewSinifListesi;
        private ImageList imageList1;
        private Panel panelMainWait;
        private Panel panelBody;
        private Panel panelHeader;
        private Panel panelFooter;
        private ListView listViewBagliOkuyucuListesi;
        private PictureBox picConnectionStatus;
        private Label label1;
        private Label lblDisplayVersion;
        private Label lblDateDisplay;
        private Panel panel1;
        private Panel panel3;
        private Label lblAppRunnigTime;
        private Label label7;
        private Label lblLastSyncTime;
        private Label lblBodyCommand;
        private PictureBox picBoxWaitLogo;
        private Label LblDisplayMessage;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem gizleToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem ayarlarToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private NotifyIcon notifyIcon;
        private ContextMenuStrip contextMenuNotify;
        private ToolStripMenuItem gosterToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.Timer tmrHour;
        private TableLayoutPanel layoutDisplayInfo;
        private TableLayoutPanel layoutStudent;
        private TableLayoutPanel layoutParent;
        private Label lblStudentName;
        private Panel panel2;
        private Panel panel4;
        private PictureBox imgStudent;
        private Label lblParentName;
        private Panel panel5;
        private PictureBox imgParent;
        private Panel panel6;
        private PictureBox picWebcamView;
        private ProgressBar progresStudentImage;
        private ProgressBar progresParentImage;
        private Label lblAnnouncementState;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer tmrDataSync;
        private Label lblConnectionSignalRBilgi;
        private Label label2;
        private NumericUpDown NumHeight;
        private Label lblNumHeight;
        private TextBox txtPassword;
        private PictureBox picConnectionStatusLocalServer;
        private Label lblKiosk;
        private ToolStripSeparator toolStripSeparator6;
        private TextBox txtKartOkutTest;
        private Label lblKartNoTest;

        /// <summary>
        /// Logging is configured first so every later step can log. The settings file is read
        /// before the designer controls exist, and the layout and connection steps run after them
        /// because they write to those controls.
        /// </summary>
        public HomeKioskForm()
        {
            ULog.ConfigureLogger();
            LoadAppSettingFile();
            InitializeComponent();
            clientManager = new ClientManager();
            _imageUploader = new ImageUploader(2);
            lblDisplayVersion.Text = $"Version:       {GlobalSetting.AppVersion}";
            picBoxWaitLogo.MouseWheel += new MouseEventHandler(this.PicBoxWaitLogo_MouseWheel);
            lblBodyCommand.MouseWheel += new MouseEventHandler(this.LblBodyCommand_MouseWheel);
            panelBody.Dock = DockStyle.Fill;
            LoadAppSettingFileInitial();
            InitSignalRByServer();
            txtPassword.Clear();
            ConnectSignalrServerasync();
        }
        Point StartPointpicBoxWaitLogo;
        Point StartPointlblBodyCommand;
        /// <summary>
        /// The password flag is cleared before the modal dialog opens. After the dialog closes,
        /// ReLoadLocationSetting reapplies the camera, hub, password-box and client settings from
        /// whatever the dialog left in GlobalSetting.AppSettings.
        /// </summary>
        private void ShowSettingForm()
        {
            GlobalSetting.AppSettings.PasswordEntryActive = false;
            using var settingForm = new SettingForm();
            settingForm.ShowDialog();
            ReLoadLocationSetting();
        }
        /// <summary>
        /// Called at startup and again after each settings dialog. The webcam has three outcomes:
        /// keep the running camera, switch to a new camera id, or stop capture when it is disabled
        /// or has no id.
        /// </summary>
        private void ReLoadLocationSetting()
        {
            // In signal-server mode the local status controls are shown, and the kiosk hub
            // connection is built and then started.
            if (GlobalSetting.AppSettings.ModuleIsSignalServer)
            {
                lblKiosk.Visible = picConnectionStatusLocalServer.Visible = true;
                lblKiosk.Visible = true;
                InitSignalRonKiosk();
                StartSignalRonKiosk();
            }
            if (GlobalSetting.AppSettings.CaptureParentWebCam && !string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.CaptureParentWebCamId))
            {
                if (videoSource != null)
                {
                    Log.Information($" WebCamCapture: videoSource not null");
                    // The same camera keeps running and only its start below is skipped; a
                    // different camera is stopped and detached before a new one is opened.
                    if (videoSource.Source != GlobalSetting.AppSettings.CaptureParentWebCamId)
                    {                        
                        videoSource.SignalToStop();
                        videoSource.NewFrame -= VideoSource_NewFrame;
                        videoSource = null;
                    }
                    else
                        goto applySettings;
                }
                // Lists DirectShow video inputs. When none exist the method returns here, before
                // the applySettings section, so AppSettingLocal and _clientModel are not refreshed
                // in that call.
                videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);

                if (videoDevices.Count == 0)
                {
                    Log.Error($" WebCamCapture: No video devices found count 0");
                    return;
                }

                // Opened by the stored moniker string, so the configured id must match a device's
                // moniker.
                videoSource = new VideoCaptureDevice(GlobalSetting.AppSettings.CaptureParentWebCamId);
                Log.Information($" WebCamCapture: videoSource: {videoSource.Source} - CaptureParentWebCamId: {GlobalSetting.AppSettings.CaptureParentWebCamId}");
                var videoCapabilities = videoSource.VideoCapabilities;
                // Takes the first capability in list order that is 1920x1080 or 1280x720. For
                // example, if the list holds 640x480, 1280x720 and then 1920x1080, the loop stops
                // at 1280x720 and 1080p is never reached.
                foreach (var cap in videoCapabilities)
                {
                    if ((cap.FrameSize.Width == 1920) && (cap.FrameSize.Height == 1080))
                    {
                        videoSource.VideoResolution = cap;
                        Log.Information($" WebCamCapture: videoSource.VideoResolution: {cap.FrameSize.Width}x{cap.FrameSize.Height}");
                        break;
                    }
                    else if ((cap.FrameSize.Width == 1280) && (cap.FrameSize.Height == 720))
                    {
                        videoSource.VideoResolution = cap;
                        Log.Information($" WebCamCapture: videoSource.VideoResolution: {cap.FrameSize.Width}x{cap.FrameSize.Height}");
                        break;
                    }
                }

                // If neither size was found, the last listed capability is used; with an empty
                // list the resolution is left unset.
                if (videoSource.VideoResolution == null && videoCapabilities.Length > 0)
                {
                    videoSource.VideoResolution = videoCapabilities[videoCapabilities.Length - 1];
                }

                // Handlers are attached before Start so the first frames and errors are delivered.
                videoSource.NewFrame += VideoSource_NewFrame; 
                videoSource.VideoSourceError += VideoSource_VideoSourceError;
                Log.Information($" WebCamCapture: starting");
                videoSource.Start();
                // The preview is cleared and shown through Invoke when this runs off the UI
                // thread, because WinForms controls may only be changed from their own thread.
                if (this.picWebcamView.InvokeRequired)
                {
                    this.picWebcamView.Invoke(new Action(() =>
                    {
                        this.picWebcamView.Image = null;
                        this.picWebcamView.Visible = true;
                    }));
                }
                else
                {
                    this.picWebcamView.Image = null;
                    this.picWebcamView.Visible = true;
                }
            }
            else
            {
                // Reached when capture is turned off or has no camera id; the values are logged to
                // show which one applied.
                Log.Error($" WebCamCapture: {GlobalSetting.AppSettings.CaptureParentWebCam} - CaptureParentWebCamId: {GlobalSetting.AppSettings.CaptureParentWebCamId}");
                // Turning capture off stops the camera and drops it, so enabling it again starts
                // the camera anew.
                if (videoSource != null)
                {
                    videoSource.NewFrame -= VideoSource_NewFrame;
                    videoSource.SignalToStop();
                    videoSource = null;
                }
            }
        // Reached both by the keep-running-camera path and after a new camera is started.
        applySettings:
            AppSettingLocal.ConnectionString = GlobalSetting.AppSettings.ConnectionString;
            AppSettingLocal.SchoolCode = GlobalSetting.AppSettings.Client?.SchoolCode;

            // The password box is only ever made visible here; this method never hides it.
            if (GlobalSetting.AppSettings.PasswordEntryActive)
            {
                if (this.txtPassword.InvokeRequired)
                {
                    this.txtPassword.Invoke(new Action(() =>
                    {
                        this.txtPassword.Visible = true;
                    }));
                }
                else
                {
                    this.txtPassword.Visible = true;
                }
            }

            // _clientModel is refreshed from the current client settings, and the desktop name
            // always comes from the local machine.
            _clientModel.Username = GlobalSetting.AppSettings.Client.UserName;
            _clientModel.DesktopName = Environment.MachineName;
            _clientModel.SchoolCode = GlobalSetting.AppSettings.Client.SchoolCode;
            _clientModel.SchoolFullName = GlobalSetting.AppSettings.Client.SchoolFullName;
            _clientModel.DisplayName = GlobalSetting.AppSettings.Client.DisplayName;
        }

        /// <summary>
        /// Only logs the error; the camera is neither stopped nor restarted.
        /// </summary>
        private void VideoSource_VideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            Log.Error($" WebCamCapture: VideoSource_VideoSourceError: {eventArgs.Description}");
        }

        /// <summary>
        /// Acts only when the kiosk hub exists and has no ConnectionId. It stops a connected hub,
        /// starts it again and shows status 1 once connected. Any failure other than disposal shows
        /// status 0, and a disposed connection is ignored.
        /// </summary>
        private async void StartSignalRonKiosk()
        {
            if (GlobalSetting.connectionKiosk != null && string.IsNullOrWhiteSpace(GlobalSetting.connectionKiosk.ConnectionId))
            {
                try
                {
                    if (GlobalSetting.connectionKiosk.State == HubConnectionState.Connected)
                    {
                        await GlobalSetting.connectionKiosk.StopAsync();
                    }

                    await GlobalSetting.connectionKiosk.StartAsync();

                    if (GlobalSetting.connectionKiosk.State == HubConnectionState.Connected)
                    {
                        UpdatepicConnectionStatusLocalServer(1);
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (Exception)
                {
                    UpdatepicConnectionStatusLocalServer(0);
                }
            }
        }
        /// <summary>
        /// Creates the working folders, then starts from a new SettingVariables with an empty
        /// device list before GlobalSetting.LoadSettings fills it.
        /// </summary>
        private void LoadAppSettingFile()
        {
            if (!Directory.Exists(pathTools))
            {
                Directory.CreateDirectory(pathTools);
            }

            if (!Directory.Exists(pathTemp))
            {
                Directory.CreateDirectory(pathTemp);
            }

            if (!Directory.Exists(captureImagePath))
            {                
                Directory.CreateDirectory(captureImagePath);
            }

            GlobalSetting.AppSettings = new SettingVariables()
            {
                Devices = new List<ReaderDevice>()
            };
            GlobalSetting.LoadSettings();
            // Whatever was loaded, the connection string is replaced with the .db file in the app
            // folder and EnabledDatabase is forced to false. At this point card reads therefore go
            // to the server path and the classroom list is not loaded locally.
            GlobalSetting.AppSettings.ConnectionString = "Data Source=" + GlobalSetting.AppFolderPath_WithoutSeparator + "\\SolveRen.db;";
            GlobalSetting.AppSettings.EnabledDatabase = false;
            AppSettingLocal.ConnectionString = GlobalSetting.AppSettings.ConnectionString;
            AppSettingLocal.SchoolCode = GlobalSetting.AppSettings.Client.SchoolCode;
            _clientModel.Username = GlobalSetting.AppSettings.Client.UserName;
            _clientModel.DesktopName = Environment.MachineName;
            _clientModel.SchoolCode = GlobalSetting.AppSettings.Client.SchoolCode;
            _clientModel.SchoolFullName = GlobalSetting.AppSettings.Client.SchoolFullName;
            _clientModel.DisplayName = GlobalSetting.AppSettings.Client.DisplayName;
            CreateShortcut();
        }

        /// <summary>
        /// Recreates the desktop link on every start. Any existing link is deleted first, then a
        /// new one is saved that targets Updater.exe in the app folder.
        /// </summary>
        public void CreateShortcut()
        {
            string lnkFile = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\SolveRen Kiosk Modülü.lnk";
            if (File.Exists(lnkFile))
            {
                File.Delete(lnkFile);
            }

            if (!File.Exists(lnkFile))
            {
                object shDesktop = "Desktop";
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                // The desktop folder is resolved through WshShell special folders for the saved
                // link, not through the Environment path used for the delete.
                string shortcutAddress = (string)shell.SpecialFolders.Item(ref shDesktop) + "\\SolveRen Kiosk Modülü.lnk";
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutAddress);
                shortcut.Description = "SolveRen Kiosk Modülü";
                // ico2.ico is preferred, then ico.ico; if neither exists the link keeps its
                // default icon.
                string iconpath = GlobalSetting.AppFolderPath_WithoutSeparator + "\\tools\\ico2.ico";
                if (File.Exists(iconpath))
                {
                    shortcut.IconLocation = iconpath;
                }
                else
                {
                    string ico = GlobalSetting.AppFolderPath_WithoutSeparator + "\\tools\\ico.ico";
                    if (File.Exists(ico))
                    {
                        shortcut.IconLocation = ico;
                    }
                }
                shortcut.TargetPath = GlobalSetting.AppFolderPath_WithoutSeparator + "\\Updater.exe";
                shortcut.Save();
            }
        }
        /// <summary>
        /// Applies the stored layout strings to the wait screen, then runs ReLoadLocationSetting,
        /// shows the settings dialog if needed, decides whether to exit, and starts loading data
        /// and connecting readers.
        /// </summary>
        private void LoadAppSettingFileInitial()
        {
            if (GlobalSetting.AppSettings.WaitLogoPosition != null)
            {
                // Parses text shaped like a Point: "{X=120,Y=45}" loses its braces to give
                // "X=120,Y=45", splits into "X=120" and "Y=45", and takes the part after each '=',
                // giving Point(120,45). Malformed text makes int.Parse throw out of the
                // constructor.
                var tmpPoint = GlobalSetting.AppSettings.WaitLogoPosition.Replace("{", "").Replace("}", "").Split(',').Select(t => t.Split('='));
                picBoxWaitLogo.Location = new Point(int.Parse(tmpPoint.First().Last()), int.Parse(tmpPoint.Last().Last()));
            }
            if (GlobalSetting.AppSettings.WaitLogoSize != null)
            {
                var tmpSize = GlobalSetting.AppSettings.WaitLogoSize.Replace("{", "").Replace("}", "").Split(',').Select(t => t.Split('='));
                picBoxWaitLogo.Size = new Size(int.Parse(tmpSize.First().Last()), int.Parse(tmpSize.Last().Last()));
            }
            if (GlobalSetting.AppSettings.WaitCommandPosition != null)
            {
                var tmpPoint = GlobalSetting.AppSettings.WaitCommandPosition.Replace("{", "").Replace("}", "").Split(',').Select(t => t.Split('='));
                lblBodyCommand.Location = new Point(int.Parse(tmpPoint.First().Last()), int.Parse(tmpPoint.Last().Last()));
            }
            if (GlobalSetting.AppSettings.WaitCommandFontSize != null)
            {
                // float.Parse uses the current culture, so the decimal separator must match the
                // machine's locale.
                float fontSize = float.Parse(GlobalSetting.AppSettings.WaitCommandFontSize);
                lblBodyCommand.Font = new Font(lblBodyCommand.Font.FontFamily, fontSize, lblBodyCommand.Font.Style);
            }
            if (GlobalSetting.AppSettings.WaitCommandText != null)
            {
                // Literal backslash-r and backslash-n sequences in the saved text become real line
                // breaks in the label.
                lblBodyCommand.Text = GlobalSetting.AppSettings.WaitCommandText.Trim().Replace(@"\r", "\r").Replace(@"\n", "\n");
            }
            // An OnlineListHeight of 0 means unset and becomes 50. The same value sets the list
            // height and the numeric control, and NumericUpDown throws if it falls outside the
            // control's range.
            NumHeight.Value = listViewSinifListesi.Height = GlobalSetting.AppSettings.OnlineListHeight == 0 ? 50 : GlobalSetting.AppSettings.OnlineListHeight;

            ReLoadLocationSetting();

            // In both cases the dialog is shown and applicationExit is then set, so Form1_Shown
            // ends the process and the kiosk runs only on a later start with the saved settings.
            if (!GlobalSetting.AppSettings.IsLoadAppSettingFile || GlobalSetting.AppSettings.FirstLogin)
            {
                ShowSettingForm();
            }

            if (!GlobalSetting.AppSettings.IsLoadAppSettingFile)
            {
                applicationExit = true;
            }

            if (GlobalSetting.AppSettings.FirstLogin)
            {
                applicationExit = true;
                // The first login is done once the settings dialog has been shown for it.
                GlobalSetting.AppSettings.FirstLogin = false;
                GlobalSetting.SaveSettings();
            }

            // Runs on a pool task so the constructor does not wait for the local classroom list.
            if (GlobalSetting.AppSettings.EnabledDatabase)
            {
                _ = Task.Run(async () =>
                {
                    await ClassroomListLoad();
                });
            }
            // Not awaited: reader connections proceed while the form finishes constructing.
            _ = ConnectReaderAsync();

            // Timer.Interval must be greater than zero, so a zero or negative SyncTimeMilisecond
            // throws here.
            tmrDataSync.Interval = GlobalSetting.AppSettings.SyncTimeMilisecond;
            tmrDataSync.Start();
        }
        /// <summary>
        /// Works only while the list holds a single "..." placeholder. It swaps in a loading text,
        /// calls UpdateClientList(null), and if the loading text is still the only item afterwards,
        /// replaces it with a failure text. Errors are logged, not rethrown.
        /// </summary>
        private async Task ClassroomListLoad()
        {
            if (listViewSinifListesi.Items.Count < 2)
            {
                try
                {
                    if (listViewSinifListesi.Items.Count == 1 && listViewSinifListesi.Items[0].Text == "...")
                    {
                        listViewSinifListesi.Items[0].Text = "Sınıf listesi local yükleniyor..";
                        await UpdateClientList(null);
                        if (listViewSinifListesi.InvokeRequired)
                        {
                            listViewSinifListesi.Invoke(new Action(() =>
                            {
                                if (listViewSinifListesi.Items.Count == 1 && listViewSinifListesi.Items[0].Text == "Sınıf listesi local yükleniyor..")
                                {
                                    listViewSinifListesi.Items[0].Text = "Sınıf listesi yüklenemedi.";
                                }
                            }));
                        }
                        else
                        {
                            if (listViewSinifListesi.Items.Count == 1 && listViewSinifListesi.Items[0].Text == "Sınıf listesi local yükleniyor..")
                            {
                                listViewSinifListesi.Items[0].Text = "Sınıf listesi local yüklenemedi.";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("ClassroomListLoad Error: {Message}\r\n{ex}", ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// Kills the process at once when startup asked to exit, without closing readers, the
        /// camera or hub connections.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            if (applicationExit)
            {
                Process.GetCurrentProcess().Kill();
            }
        }
        /// <summary>
        /// Null or empty messages are ignored, so they neither blank the label nor reset the clear
        /// timer.
        /// </summary>
        private void DisplayMessageText(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;

            UpdateLabelText(LblDisplayMessage, message);
            // Mesajı 5 saniye sonra kaldır
            SetDisplayMessage(message);
        }
        /// <summary>
        /// Each new message cancels the previous pending clear, so the latest text always stays for
        /// the full 5 seconds. For example, with message A at t=0 and message B at t=3, A's clear
        /// is cancelled and B is cleared at t=8.
        /// </summary>
        private void SetDisplayMessage(string message)
        {
            try
            {
                _messageCancellationTokenSource?.Cancel();
                _messageCancellationTokenSource?.Dispose();
                _messageCancellationTokenSource = new CancellationTokenSource();

                // The delay and the check use this message's own token, so only a newer message
                // (which cancels it) stops this clear.
                var token = _messageCancellationTokenSource.Token;
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await Task.Delay(5000, token);
                        if (!token.IsCancellationRequested)
                        {
                            // BeginInvoke queues the clear on the UI thread without blocking the
                            // pool task.
                            LblDisplayMessage.BeginInvoke(() =>
                            {
                                LblDisplayMessage.Text = string.Empty;
                            });
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        // Task iptal edildi, normal olabilir
                    }
                    catch (Exception)
                    {
                        // Diğer hatalar
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Contains no await, so it runs synchronously on the caller's thread. It rebuilds the
        /// reader list view, one item per configured device, using image 0 and the device Id as
        /// Tag.
        /// </summary>
        private async Task LoadReaderList_JsonFile()
        {
            readerDevices = GlobalSetting.AppSettings.Devices.ToList();
            listViewBagliOkuyucuListesi.Items.Clear();
            foreach (var item in readerDevices)
            {
                ListViewItem listItem = new ListViewItem
                {
                    Text = item.CihazTanimi,
                    ImageIndex = 0,
                    Tag = item.Id
                };
                listViewBagliOkuyucuListesi.Items.Add(listItem);
            }
        }
        /// <summary>
        /// Each active reader connects on its own pool task. The "started" message appears as soon
        /// as the tasks are queued, not when the connections succeed, and nothing is shown when no
        /// devices are configured.
        /// </summary>
        private async Task ConnectReaderAsync()
        {
            await LoadReaderList_JsonFile();
            DisplayMessageText($"Bağlantı başlıyor..");

            if (readerDevices.Count > 0)
            {
                foreach (var reader in readerDevices)
                {
                    if (reader.Aktif)
                    {
                        _ = Task.Run(async () =>
                        {
                            await ConnectDevice(reader);
                        });
                    }
                }
                DisplayMessageText($"Bağlantı başlatıldı..");
            }
        }
        /// <summary>
        /// Every event is subscribed before Connect so no read or status change raised during
        /// connection is missed. If construction or Connect throws, the service is not added to
        /// _readerServices and the error is only logged.
        /// </summary>
        private async Task ConnectDevice(ReaderDevice reader)
        {
            try
            {
                var service = new ReaderBaseService(reader, this);
                service.OnCardRead += ReaderService_OnCardRead;
                service.OnDoorOpen += ReaderService_OnDoorOpen;
                service.OnDoorClose += ReaderService_OnDoorClose;
                service.OnError += ReaderService_OnError;
                service.OnConnected += ReaderService_OnConnected;
                service.OnDisconnected += ReaderService_OnDisconnected;
                service.OnReconnect += ReaderService_OnReconnect;
                service.OnReaderUpdate += ReaderService_OnReaderUpdateData;
                service.Connect();
                // This list is changed from several pool tasks at once, so the add takes a lock.
                lock (_readerServices)
                    _readerServices.Add(service);
                Log.Information("ConnectReader - Reader: {CihazTanimi}", reader.CihazTanimi);
            }
            catch (Exception e)
            {
                Log.Error("Error: {Message}\r\n{ex}", e.Message, e);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Rejects null or blank input, anything of 5 characters or fewer, and anything containing
        /// a listed pattern; otherwise every character must be a letter or digit. For example,
        /// "A1B2C3" passes, "12345" fails on length and "1234000056" fails because it contains
        /// "0000".
        /// </summary>
        private bool IsValidCardNumber(string cardNumber)
        {   
            if (string.IsNullOrWhiteSpace(cardNumber) || cardNumber.Length <= 5 || invalidStrings.Any(s => cardNumber.Contains(s)))
            {
                return false; 
            }
            return cardNumber.All(char.IsLetterOrDigit);
        }
        private readonly string[] invalidStrings = { "FFFFFF", "FFFF", "0000", "2233", "3344", "4455", "5566", "22334455", "33445566",  "112233445566", "445566FF", "FF112233" };
        /// <summary>
        /// The number is trimmed and null becomes empty. If the gate refuses it the read is dropped
        /// silently; otherwise the work runs on a pool task so the reader's event thread returns at
        /// once.
        /// </summary>
        void TryStartCardProcess(string cardNumber, IReaderConnectionService device = null, string readType = "Kart")
        {
            cardNumber = cardNumber?.Trim() ?? "";
            if (!_cardGate.TryBegin(cardNumber))
                return;

            _ = Task.Run(async () => {
                try
                {
                    // Sound 1 is played when processing starts; sound 2 is used on the failure
                    // paths here and in CardReadAsync.
                    CardReaderSound(device, 1);
                    DisplayMessageText(readType == "Şifre" ? "İşlem yapılıyor.." : "Kart okundu, lütfen bekleyiniz..");
                    await CardReadAsync(cardNumber, device, readType);
                }
                catch (Exception ex)
                {
                    // For password entries ("Şifre") the number is masked as *** in the log.
                    Log.Error("CardProcess Error: {CardNumber} {Message}\r\n{ex}", readType == "Şifre" ? "***" : cardNumber, ex.Message, ex);
                    // Cleanup has its own try so a failure while clearing the screen cannot skip
                    // the finally block.
                    try
                    {
                        ClearScreen();
                        CardReaderSound(device, 2);
                    }
                    catch (Exception endEx)
                    {
                        Log.Error("CardProcess ClearScreen Error: {Message}", endEx.Message);
                    }
                }
                finally {
                    // Sits in finally so each read admitted by TryBegin is released even when
                    // processing throws.
                    _cardGate.End(cardNumber); // 🔴 kritik
                }
            });
        }

        /// <summary>
        /// With the local database enabled the card is checked locally; otherwise it is sent to the
        /// server. Each path reports whether something was shown, and a false result clears the
        /// screen and plays sound 2.
        /// </summary>
        async Task CardReadAsync(string cardNumber, IReaderConnectionService device = null, string readType = "Kart")
        {
            bool _showed = false;
            if (GlobalSetting.AppSettings.EnabledDatabase)
            {
                _showed = await AnyKartDataLocal(cardNumber, device, readType);
            }
            else
            {
                _showed = await ServerSendDataCardV1(cardNumber, device, readType);
            }

            if (!_showed)
            {
                ClearScreen();
                CardReaderSound(device, 2);
            }
        }
    }
}
