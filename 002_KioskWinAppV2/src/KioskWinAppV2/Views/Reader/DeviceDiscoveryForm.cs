/*
 * Finds RFID readers on the local network over UDP and lists them. It opens a TCP test connection
 * to send handshake, beep and relay commands, and it reads or writes the reader's network
 * settings, either over UDP by MAC or over TCP by IP. Listener and connection events can arrive
 * off the UI thread, so every UI update goes through Ui, and all messages go to the log through
 * AppendLog. A UDP settings read stores a pending MAC and a TaskCompletionSource, which
 * OnDeviceDiscovered completes when a matching reply arrives. Picking a device fills the Selected*
 * properties and closes the dialog with OK.
 */
using System.ComponentModel;
using System.Net;
using KioskWinAppV2.Services.DeviceService.Discovery;

namespace KioskWinAppV2.Views.Reader;

/// <summary>
/// RFID cihazını bulma (UDP poll + SOLVEREN_INFO) ve test bağlantısı formu.
/// Cihaz arar, listeler, çift tıklayınca
/// IP/port okuyucu formuna aktarılır; HandShake, test sesi ve röle testi TCP 55555 üzerinden yollar.
/// </summary>
public class DeviceDiscoveryForm : Form
{
    /// <summary>
    /// Set only by PickSelectedDevice and null until then, so callers should read it only after the
    /// dialog returns DialogResult.OK.
    /// </summary>
    public string SelectedIp { get; private set; }
    /// <summary>
    /// PickSelectedDevice resets this to RfidNetworkConfigurator.TcpPort, so a port typed into
    /// numPort or txtIp never reaches the caller.
    /// </summary>
    public int SelectedPort { get; private set; } = RfidNetworkConfigurator.TcpPort;
    public string SelectedDeviceName { get; private set; } = "";

    /// <summary>
    /// AppendLog removes the oldest lines once the log has more than this many entries.
    /// </summary>
    private const int MaxLogLines = 500;
    /// <summary>
    /// Shown in lblNetWarning by ApplyDevice whenever the device record has IsDhcpFallbackToStatic
    /// set.
    /// </summary>
    private const string DhcpFallbackWarning = "⚠ Mod: Otomatik (DHCP) — cihaz şu an fallback statik IP'de (beklenen IP'de olmayabilir)";

    // ── Arama / bağlantı (sol üst + sol liste) ──
    private readonly RfidDiscoveryListener _listener = new();
    private readonly RfidTestConnection _connection = new();
    /// <summary>
    /// Keyed by MAC when the reply has one, otherwise by IP. The case-insensitive comparer makes
    /// differently-cased MACs land on one entry.
    /// </summary>
    private readonly Dictionary<string, RfidDeviceInfo> _discovered = new(StringComparer.OrdinalIgnoreCase);

    // ── Test sayaçları ──
    private readonly System.Windows.Forms.Timer _handshakeTimer;
    /// <summary>
    /// These three timers are created with the designer container in the constructor, so disposing
    /// components also disposes them.
    /// </summary>
    private readonly System.Windows.Forms.Timer _roleTimer;
    private readonly System.Windows.Forms.Timer _countdownTimer;
    /// <summary>
    /// Time of the last successful handshake send. UpdateHandshakeCountdown measures the remaining
    /// time from it.
    /// </summary>
    private DateTime _handshakeLastTickUtc;
    private int _handshakeCount;
    private int _roleCount;

    // ── Ağ yapılandırması (sağ üst) ──
    // MAC tabanlı okuma: geçerli MAC → eşleşen SOLVEREN_INFO beklenir; MAC yoksa genel arama.
    // Bkz. btnReadConfig_Click.
    private string? _pendingReadMac;
    /// <summary>
    /// Non-null only while a UDP settings read in btnReadConfig_Click is waiting.
    /// OnDeviceDiscovered completes it and clears both pending fields.
    /// </summary>
    private TaskCompletionSource<RfidDeviceInfo>? _pendingReadTcs;
    /// <summary>
    /// Set first in FormClosed so that Ui and AutoResearchAsync drop any later work from background
    /// events.
    /// </summary>
    private bool _closing;

    #region Designer

    private IContainer components;
    private Panel panelRight;
    private GroupBox grpTest;
    private Label lblSoundCount;
    private NumericUpDown numSoundCount;
    private Button btnPlaySound;
    private Button btnRelayOn;
    private Button btnRelayOff;
    private Label lblHandshakeCode;
    private NumericUpDown numHandshakeCode;
    private Label lblHandshakeInterval;
    private NumericUpDown numHandshakeInterval;
    private Button btnHandshake;
    private Label lblHandshakeInfo;
    private Label lblRoleMs;
    private NumericUpDown numRoleMs;
    private Label lblRoleRepeat;
    private NumericUpDown numRoleRepeat;
    private Button btnRoleLoopStart;
    private Button btnRoleLoopStop;
    private Label lblRoleInfo;
    private GroupBox grpNet;
    private Label lblNetMac;
    private TextBox txtNetMac;
    private Label lblNetDeviceName;
    private TextBox txtNetDeviceName;
    private Label lblNetDeviceId;
    private TextBox txtNetDeviceId;
    private Label lblConfigKey;
    private TextBox txtConfigKey;
    private Label lblNetIp;
    private TextBox txtNetIp;
    private Label lblNetSubnet;
    private TextBox txtNetSubnet;
    private Label lblNetGateway;
    private TextBox txtNetGateway;
    private Label lblNetDns1;
    private TextBox txtNetDns1;
    private Label lblNetDns2;
    private TextBox txtNetDns2;
    private Button btnReadConfig;
    private Button btnSetDhcp;
    private Button btnSetStatic;
    private Button btnClearConfig;
    private Label lblNetMode;
    private Label lblNetWarning;
    private TextBox txtNetInfo;
    private GroupBox grpDevices;
    private ListBox lstDevices;
    private Label lblDevicesHint;
    private Panel panelTop;
    private Label lblIp;
    private TextBox txtIp;
    private Label lblPort;
    private NumericUpDown numPort;
    private Button btnConnect;
    private Button btnSearch;
    private Button btnStopListen;
    private CheckBox chkUdpConfig;
    private GroupBox grpLog;
    private ListBox lstLog;
    private Panel panelLogButtons;
    private Button btnClearLog;
    private Button btnSelectDevice;
    private Button btnClose;

    /// <summary>
    /// Disposing components also disposes the three timers, because they were created with
    /// components as their container.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// panelRight (Fill) is added to Controls first and grpLog (Bottom) last, so the docked log,
    /// top bar and device list take their space before the right panel fills what remains.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        panelRight = new Panel();
        grpTest = new GroupBox();
        lblSoundCount = new Label();
        numSoundCount = new NumericUpDown();
        btnPlaySound = new Button();
        btnRelayOn = new Button();
        btnRelayOff = new Button();
        lblHandshakeCode = new Label();
        numHandshakeCode = new NumericUpDown();
        lblHandshakeInterval = new Label();
        numHandshakeInterval = new NumericUpDown();
        btnHandshake = new Button();
        lblHandshakeInfo = new Label();
        lblRoleMs = new Label();
        numRoleMs = new NumericUpDown();
        lblRoleRepeat = new Label();
        numRoleRepeat = new NumericUpDown();
        btnRoleLoopStart = new Button();
        btnRoleLoopStop = new Button();
        lblRoleInfo = new Label();
        grpNet = new GroupBox();
        lblNetMac = new Label();
        txtNetMac = new TextBox();
        lblNetDeviceName = new Label();
        txtNetDeviceName = new TextBox();
        lblNetDeviceId = new Label();
        txtNetDeviceId = new TextBox();
        lblConfigKey = new Label();
        txtConfigKey = new TextBox();
        lblNetIp = new Label();
        txtNetIp = new TextBox();
        lblNetSubnet = new Label();
        txtNetSubnet = new TextBox();
        lblNetGateway = new Label();
        txtNetGateway = new TextBox();
        lblNetDns1 = new Label();
        txtNetDns1 = new TextBox();
        lblNetDns2 = new Label();
        txtNetDns2 = new TextBox();
        btnReadConfig = new Button();
        btnSetDhcp = new Button();
        btnSetStatic = new Button();
        btnClearConfig = new Button();
        lblNetMode = new Label();
        lblNetWarning = new Label();
        txtNetInfo = new TextBox();
        grpDevices = new GroupBox();
        lstDevices = new ListBox();
        lblDevicesHint = new Label();
        panelTop = new Panel();
        lblIp = new Label();
        txtIp = new TextBox();
        lblPort = new Label();
        numPort = new NumericUpDown();
        btnConnect = new Button();
        btnSearch = new Button();
        btnStopListen = new Button();
        chkUdpConfig = new CheckBox();
        grpLog = new GroupBox();
        lstLog = new ListBox();
        panelLogButtons = new Panel();
        btnClearLog = new Button();
        btnSelectDevice = new Button();
        btnClose = new Button();
        panelRight.SuspendLayout();
        grpTest.SuspendLayout();
        ((ISupportInitialize)numSoundCount).BeginInit();
        ((ISupportInitialize)numHandshakeCode).BeginInit();
        ((ISupportInitialize)numHandshakeInterval).BeginInit();
        ((ISupportInitialize)numRoleMs).BeginInit();
        ((ISupportInitialize)numRoleRepeat).BeginInit();
        grpNet.SuspendLayout();
        grpDevices.SuspendLayout();
        panelTop.SuspendLayout();
        ((ISupportInitialize)numPort).BeginInit();
        grpLog.SuspendLayout();
        panelLogButtons.SuspendLayout();
        SuspendLayout();
        // 
        // panelRight (sağ kolon: Ağ Yapılandırma + Cihaz Testi)
        // 
        panelRight.Controls.Add(grpTest);
        panelRight.Controls.Add(grpNet);
        panelRight.Dock = DockStyle.Fill;
        panelRight.Location = new Point(360, 44);
        panelRight.Name = "panelRight";
        panelRight.Padding = new Padding(6, 0, 6, 0);
        panelRight.Size = new Size(654, 452);
        panelRight.TabIndex = 3;
        // 
        // grpTest
        // 
        grpTest.Controls.Add(lblRoleInfo);
        grpTest.Controls.Add(btnRoleLoopStop);
        grpTest.Controls.Add(btnRoleLoopStart);
        grpTest.Controls.Add(numRoleRepeat);
        grpTest.Controls.Add(lblRoleRepeat);
        grpTest.Controls.Add(numRoleMs);
        grpTest.Controls.Add(lblRoleMs);
        grpTest.Controls.Add(lblHandshakeInfo);
        grpTest.Controls.Add(btnHandshake);
        grpTest.Controls.Add(numHandshakeInterval);
        grpTest.Controls.Add(lblHandshakeInterval);
        grpTest.Controls.Add(numHandshakeCode);
        grpTest.Controls.Add(lblHandshakeCode);
        grpTest.Controls.Add(btnRelayOff);
        grpTest.Controls.Add(btnRelayOn);
        grpTest.Controls.Add(btnPlaySound);
        grpTest.Controls.Add(numSoundCount);
        grpTest.Controls.Add(lblSoundCount);
        grpTest.Dock = DockStyle.Fill;
        grpTest.Location = new Point(6, 298);
        grpTest.Name = "grpTest";
        grpTest.Size = new Size(642, 154);
        grpTest.TabIndex = 1;
        grpTest.TabStop = false;
        grpTest.Text = "Cihaz Testi (bağlantı gerekir)";
        // 
        // lblHandshakeCode
        // 
        lblHandshakeCode.AutoSize = true;
        lblHandshakeCode.Location = new Point(12, 26);
        lblHandshakeCode.Name = "lblHandshakeCode";
        lblHandshakeCode.Size = new Size(97, 15);
        lblHandshakeCode.TabIndex = 0;
        lblHandshakeCode.Text = "HandShake kodu";
        // 
        // numHandshakeCode
        // 
        numHandshakeCode.Location = new Point(115, 24);
        numHandshakeCode.Maximum = new decimal(new[] { 255, 0, 0, 0 });
        numHandshakeCode.Name = "numHandshakeCode";
        numHandshakeCode.Size = new Size(60, 23);
        numHandshakeCode.TabIndex = 1;
        numHandshakeCode.Value = new decimal(new[] { 99, 0, 0, 0 });
        // 
        // lblHandshakeInterval
        // 
        lblHandshakeInterval.AutoSize = true;
        lblHandshakeInterval.Location = new Point(185, 26);
        lblHandshakeInterval.Name = "lblHandshakeInterval";
        lblHandshakeInterval.Size = new Size(59, 15);
        lblHandshakeInterval.TabIndex = 2;
        lblHandshakeInterval.Text = "Periyot ms";
        // 
        // numHandshakeInterval
        // 
        numHandshakeInterval.Increment = new decimal(new[] { 500, 0, 0, 0 });
        numHandshakeInterval.Location = new Point(250, 24);
        numHandshakeInterval.Maximum = new decimal(new[] { 600000, 0, 0, 0 });
        numHandshakeInterval.Minimum = new decimal(new[] { 100, 0, 0, 0 });
        numHandshakeInterval.Name = "numHandshakeInterval";
        numHandshakeInterval.Size = new Size(80, 23);
        numHandshakeInterval.TabIndex = 3;
        numHandshakeInterval.Value = new decimal(new[] { 15000, 0, 0, 0 });
        // 
        // btnHandshake
        // 
        btnHandshake.Location = new Point(340, 23);
        btnHandshake.Name = "btnHandshake";
        btnHandshake.Size = new Size(130, 25);
        btnHandshake.TabIndex = 4;
        btnHandshake.Text = "HandShake Başlat";
        btnHandshake.UseVisualStyleBackColor = true;
        btnHandshake.Click += btnHandshake_Click;
        // 
        // lblHandshakeInfo
        // 
        lblHandshakeInfo.AutoSize = true;
        lblHandshakeInfo.Location = new Point(478, 28);
        lblHandshakeInfo.Name = "lblHandshakeInfo";
        lblHandshakeInfo.Size = new Size(85, 15);
        lblHandshakeInfo.TabIndex = 5;
        lblHandshakeInfo.Text = "0 adet / 0,0 sn";
        // 
        // lblRoleMs
        // 
        lblRoleMs.AutoSize = true;
        lblRoleMs.Location = new Point(12, 60);
        lblRoleMs.Name = "lblRoleMs";
        lblRoleMs.Size = new Size(51, 15);
        lblRoleMs.TabIndex = 6;
        lblRoleMs.Text = "Röle ms";
        // 
        // numRoleMs
        // 
        numRoleMs.Increment = new decimal(new[] { 50, 0, 0, 0 });
        numRoleMs.Location = new Point(115, 58);
        numRoleMs.Maximum = new decimal(new[] { 65535, 0, 0, 0 });
        numRoleMs.Minimum = new decimal(new[] { 1, 0, 0, 0 });
        numRoleMs.Name = "numRoleMs";
        numRoleMs.Size = new Size(60, 23);
        numRoleMs.TabIndex = 7;
        numRoleMs.Value = new decimal(new[] { 500, 0, 0, 0 });
        // 
        // lblRoleRepeat
        // 
        lblRoleRepeat.AutoSize = true;
        lblRoleRepeat.Location = new Point(185, 60);
        lblRoleRepeat.Name = "lblRoleRepeat";
        lblRoleRepeat.Size = new Size(59, 15);
        lblRoleRepeat.TabIndex = 8;
        lblRoleRepeat.Text = "Tekrar sn";
        // 
        // numRoleRepeat
        // 
        numRoleRepeat.Location = new Point(250, 58);
        numRoleRepeat.Maximum = new decimal(new[] { 600, 0, 0, 0 });
        numRoleRepeat.Name = "numRoleRepeat";
        numRoleRepeat.Size = new Size(80, 23);
        numRoleRepeat.TabIndex = 9;
        // 
        // btnRoleLoopStart
        // 
        btnRoleLoopStart.Location = new Point(340, 57);
        btnRoleLoopStart.Name = "btnRoleLoopStart";
        btnRoleLoopStart.Size = new Size(130, 25);
        btnRoleLoopStart.TabIndex = 10;
        btnRoleLoopStart.Text = "Röle Döngü Başlat";
        btnRoleLoopStart.UseVisualStyleBackColor = true;
        btnRoleLoopStart.Click += btnRoleLoopStart_Click;
        // 
        // btnRoleLoopStop
        // 
        btnRoleLoopStop.Enabled = false;
        btnRoleLoopStop.Location = new Point(478, 57);
        btnRoleLoopStop.Name = "btnRoleLoopStop";
        btnRoleLoopStop.Size = new Size(80, 25);
        btnRoleLoopStop.TabIndex = 11;
        btnRoleLoopStop.Text = "Durdur";
        btnRoleLoopStop.UseVisualStyleBackColor = true;
        btnRoleLoopStop.Click += btnRoleLoopStop_Click;
        // 
        // lblRoleInfo
        // 
        lblRoleInfo.AutoSize = true;
        lblRoleInfo.Location = new Point(566, 62);
        lblRoleInfo.Name = "lblRoleInfo";
        lblRoleInfo.Size = new Size(44, 15);
        lblRoleInfo.TabIndex = 12;
        lblRoleInfo.Text = "0 adet";
        // 
        // lblSoundCount
        // 
        lblSoundCount.AutoSize = true;
        lblSoundCount.Location = new Point(12, 96);
        lblSoundCount.Name = "lblSoundCount";
        lblSoundCount.Size = new Size(58, 15);
        lblSoundCount.TabIndex = 13;
        lblSoundCount.Text = "Bip sayısı";
        // 
        // numSoundCount
        // 
        numSoundCount.Location = new Point(115, 94);
        numSoundCount.Maximum = new decimal(new[] { 255, 0, 0, 0 });
        numSoundCount.Minimum = new decimal(new[] { 1, 0, 0, 0 });
        numSoundCount.Name = "numSoundCount";
        numSoundCount.Size = new Size(60, 23);
        numSoundCount.TabIndex = 14;
        numSoundCount.Value = new decimal(new[] { 1, 0, 0, 0 });
        // 
        // btnPlaySound
        // 
        btnPlaySound.Location = new Point(185, 93);
        btnPlaySound.Name = "btnPlaySound";
        btnPlaySound.Size = new Size(145, 25);
        btnPlaySound.TabIndex = 15;
        btnPlaySound.Text = "Bip Çal";
        btnPlaySound.UseVisualStyleBackColor = true;
        btnPlaySound.Click += btnPlaySound_Click;
        // 
        // btnRelayOn
        // 
        btnRelayOn.Location = new Point(340, 93);
        btnRelayOn.Name = "btnRelayOn";
        btnRelayOn.Size = new Size(130, 25);
        btnRelayOn.TabIndex = 16;
        btnRelayOn.Text = "Röle Çek";
        btnRelayOn.UseVisualStyleBackColor = true;
        btnRelayOn.Click += btnRelayOn_Click;
        // 
        // btnRelayOff
        // 
        btnRelayOff.Location = new Point(478, 93);
        btnRelayOff.Name = "btnRelayOff";
        btnRelayOff.Size = new Size(130, 25);
        btnRelayOff.TabIndex = 17;
        btnRelayOff.Text = "Röle Bırak";
        btnRelayOff.UseVisualStyleBackColor = true;
        btnRelayOff.Click += btnRelayOff_Click;
        // 
        // grpNet
        // 
        grpNet.Controls.Add(txtNetInfo);
        grpNet.Controls.Add(lblNetWarning);
        grpNet.Controls.Add(lblNetMode);
        grpNet.Controls.Add(btnClearConfig);
        grpNet.Controls.Add(btnSetStatic);
        grpNet.Controls.Add(btnSetDhcp);
        grpNet.Controls.Add(btnReadConfig);
        grpNet.Controls.Add(txtNetDns2);
        grpNet.Controls.Add(lblNetDns2);
        grpNet.Controls.Add(txtNetDns1);
        grpNet.Controls.Add(lblNetDns1);
        grpNet.Controls.Add(txtNetGateway);
        grpNet.Controls.Add(lblNetGateway);
        grpNet.Controls.Add(txtNetSubnet);
        grpNet.Controls.Add(lblNetSubnet);
        grpNet.Controls.Add(txtNetIp);
        grpNet.Controls.Add(lblNetIp);
        grpNet.Controls.Add(txtConfigKey);
        grpNet.Controls.Add(lblConfigKey);
        grpNet.Controls.Add(txtNetDeviceId);
        grpNet.Controls.Add(lblNetDeviceId);
        grpNet.Controls.Add(txtNetDeviceName);
        grpNet.Controls.Add(lblNetDeviceName);
        grpNet.Controls.Add(txtNetMac);
        grpNet.Controls.Add(lblNetMac);
        grpNet.Dock = DockStyle.Top;
        grpNet.Location = new Point(6, 0);
        grpNet.Name = "grpNet";
        grpNet.Size = new Size(642, 298);
        grpNet.TabIndex = 0;
        grpNet.TabStop = false;
        grpNet.Text = "Ağ Yapılandırma";
        // 
        // lblNetMac
        // 
        lblNetMac.AutoSize = true;
        lblNetMac.Location = new Point(12, 26);
        lblNetMac.Name = "lblNetMac";
        lblNetMac.Size = new Size(35, 15);
        lblNetMac.TabIndex = 0;
        lblNetMac.Text = "MAC";
        // 
        // txtNetMac
        // 
        txtNetMac.Location = new Point(115, 23);
        txtNetMac.Name = "txtNetMac";
        txtNetMac.Size = new Size(140, 23);
        txtNetMac.TabIndex = 1;
        // 
        // lblNetDeviceName
        // 
        lblNetDeviceName.AutoSize = true;
        lblNetDeviceName.Location = new Point(275, 26);
        lblNetDeviceName.Name = "lblNetDeviceName";
        lblNetDeviceName.Size = new Size(63, 15);
        lblNetDeviceName.TabIndex = 2;
        lblNetDeviceName.Text = "Cihaz adı";
        // 
        // txtNetDeviceName
        // 
        txtNetDeviceName.Location = new Point(344, 23);
        txtNetDeviceName.Name = "txtNetDeviceName";
        txtNetDeviceName.Size = new Size(140, 23);
        txtNetDeviceName.TabIndex = 3;
        txtNetDeviceName.Text = "RFID_READER";
        // 
        // lblNetDeviceId
        // 
        lblNetDeviceId.AutoSize = true;
        lblNetDeviceId.Location = new Point(500, 26);
        lblNetDeviceId.Name = "lblNetDeviceId";
        lblNetDeviceId.Size = new Size(19, 15);
        lblNetDeviceId.TabIndex = 4;
        lblNetDeviceId.Text = "ID";
        // 
        // txtNetDeviceId
        // 
        txtNetDeviceId.Location = new Point(525, 23);
        txtNetDeviceId.Name = "txtNetDeviceId";
        txtNetDeviceId.Size = new Size(60, 23);
        txtNetDeviceId.TabIndex = 5;
        txtNetDeviceId.Text = "0";
        // 
        // lblConfigKey
        // 
        lblConfigKey.AutoSize = true;
        lblConfigKey.Location = new Point(12, 57);
        lblConfigKey.Name = "lblConfigKey";
        lblConfigKey.Size = new Size(88, 15);
        lblConfigKey.TabIndex = 6;
        lblConfigKey.Text = "Kimlik anahtarı";
        // 
        // txtConfigKey
        // 
        txtConfigKey.Location = new Point(115, 54);
        txtConfigKey.Name = "txtConfigKey";
        txtConfigKey.Size = new Size(140, 23);
        txtConfigKey.TabIndex = 7;
        txtConfigKey.Text = "CONFIG_KEY_PLACEHOLDER";
        // 
        // lblNetIp
        // 
        lblNetIp.AutoSize = true;
        lblNetIp.Location = new Point(12, 92);
        lblNetIp.Name = "lblNetIp";
        lblNetIp.Size = new Size(55, 15);
        lblNetIp.TabIndex = 8;
        lblNetIp.Text = "Yeni IP";
        // 
        // txtNetIp
        // 
        txtNetIp.Location = new Point(115, 89);
        txtNetIp.Name = "txtNetIp";
        txtNetIp.Size = new Size(140, 23);
        txtNetIp.TabIndex = 9;
        // 
        // lblNetSubnet
        // 
        lblNetSubnet.AutoSize = true;
        lblNetSubnet.Location = new Point(275, 92);
        lblNetSubnet.Name = "lblNetSubnet";
        lblNetSubnet.Size = new Size(61, 15);
        lblNetSubnet.TabIndex = 10;
        lblNetSubnet.Text = "Alt ağ";
        // 
        // txtNetSubnet
        // 
        txtNetSubnet.Location = new Point(344, 89);
        txtNetSubnet.Name = "txtNetSubnet";
        txtNetSubnet.Size = new Size(140, 23);
        txtNetSubnet.TabIndex = 11;
        txtNetSubnet.Text = "255.255.255.0";
        // 
        // lblNetGateway
        // 
        lblNetGateway.AutoSize = true;
        lblNetGateway.Location = new Point(12, 123);
        lblNetGateway.Name = "lblNetGateway";
        lblNetGateway.Size = new Size(61, 15);
        lblNetGateway.TabIndex = 12;
        lblNetGateway.Text = "Ağ geçidi";
        // 
        // txtNetGateway
        // 
        txtNetGateway.Location = new Point(115, 120);
        txtNetGateway.Name = "txtNetGateway";
        txtNetGateway.Size = new Size(140, 23);
        txtNetGateway.TabIndex = 13;
        txtNetGateway.Text = "192.168.1.1";
        // 
        // lblNetDns1
        // 
        lblNetDns1.AutoSize = true;
        lblNetDns1.Location = new Point(275, 123);
        lblNetDns1.Name = "lblNetDns1";
        lblNetDns1.Size = new Size(41, 15);
        lblNetDns1.TabIndex = 14;
        lblNetDns1.Text = "DNS 1";
        // 
        // txtNetDns1
        // 
        txtNetDns1.Location = new Point(344, 120);
        txtNetDns1.Name = "txtNetDns1";
        txtNetDns1.Size = new Size(140, 23);
        txtNetDns1.TabIndex = 15;
        txtNetDns1.Text = "8.8.8.8";
        // 
        // lblNetDns2
        // 
        lblNetDns2.AutoSize = true;
        lblNetDns2.Location = new Point(500, 123);
        lblNetDns2.Name = "lblNetDns2";
        lblNetDns2.Size = new Size(41, 15);
        lblNetDns2.TabIndex = 16;
        lblNetDns2.Text = "DNS 2";
        // 
        // txtNetDns2
        // 
        txtNetDns2.Location = new Point(545, 120);
        txtNetDns2.Name = "txtNetDns2";
        txtNetDns2.Size = new Size(85, 23);
        txtNetDns2.TabIndex = 17;
        txtNetDns2.Text = "0.0.0.0";
        // 
        // btnReadConfig
        // 
        btnReadConfig.Location = new Point(12, 155);
        btnReadConfig.Name = "btnReadConfig";
        btnReadConfig.Size = new Size(140, 28);
        btnReadConfig.TabIndex = 18;
        btnReadConfig.Text = "Ayarları Oku";
        btnReadConfig.UseVisualStyleBackColor = true;
        btnReadConfig.Click += btnReadConfig_Click;
        // 
        // btnSetDhcp
        // 
        btnSetDhcp.Location = new Point(158, 155);
        btnSetDhcp.Name = "btnSetDhcp";
        btnSetDhcp.Size = new Size(140, 28);
        btnSetDhcp.TabIndex = 19;
        btnSetDhcp.Text = "Otomatik IP (DHCP)";
        btnSetDhcp.UseVisualStyleBackColor = true;
        btnSetDhcp.Click += btnSetDhcp_Click;
        // 
        // btnSetStatic
        // 
        btnSetStatic.Location = new Point(304, 155);
        btnSetStatic.Name = "btnSetStatic";
        btnSetStatic.Size = new Size(140, 28);
        btnSetStatic.TabIndex = 20;
        btnSetStatic.Text = "Sabit IP Ata";
        btnSetStatic.UseVisualStyleBackColor = true;
        btnSetStatic.Click += btnSetStatic_Click;
        // 
        // btnClearConfig
        // 
        btnClearConfig.Location = new Point(450, 155);
        btnClearConfig.Name = "btnClearConfig";
        btnClearConfig.Size = new Size(140, 28);
        btnClearConfig.TabIndex = 21;
        btnClearConfig.Text = "Ayarları Sil";
        btnClearConfig.UseVisualStyleBackColor = true;
        btnClearConfig.Click += btnClearConfig_Click;
        // 
        // lblNetMode
        // 
        lblNetMode.AutoSize = true;
        lblNetMode.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        lblNetMode.ForeColor = Color.Gray;
        lblNetMode.Location = new Point(12, 191);
        lblNetMode.Name = "lblNetMode";
        lblNetMode.Size = new Size(0, 15);
        lblNetMode.TabIndex = 22;
        // 
        // lblNetWarning
        // 
        lblNetWarning.AutoSize = true;
        lblNetWarning.ForeColor = Color.DarkOrange;
        lblNetWarning.Location = new Point(12, 211);
        lblNetWarning.Name = "lblNetWarning";
        lblNetWarning.Size = new Size(0, 15);
        lblNetWarning.TabIndex = 23;
        // 
        // txtNetInfo
        // 
        txtNetInfo.BackColor = SystemColors.Control;
        txtNetInfo.BorderStyle = BorderStyle.None;
        txtNetInfo.Font = new Font("Consolas", 8.5F);
        txtNetInfo.Location = new Point(12, 231);
        txtNetInfo.Multiline = true;
        txtNetInfo.Name = "txtNetInfo";
        txtNetInfo.ReadOnly = true;
        txtNetInfo.Size = new Size(618, 60);
        txtNetInfo.TabIndex = 24;
        // 
        // grpDevices (sol liste)
        // 
        grpDevices.Controls.Add(lstDevices);
        grpDevices.Controls.Add(lblDevicesHint);
        grpDevices.Dock = DockStyle.Left;
        grpDevices.Location = new Point(0, 44);
        grpDevices.Name = "grpDevices";
        grpDevices.Padding = new Padding(6, 3, 6, 6);
        grpDevices.Size = new Size(360, 452);
        grpDevices.TabIndex = 2;
        grpDevices.TabStop = false;
        grpDevices.Text = "Bulunan Cihazlar";
        // 
        // lstDevices
        // 
        lstDevices.Dock = DockStyle.Fill;
        lstDevices.FormattingEnabled = true;
        lstDevices.IntegralHeight = false;
        lstDevices.ItemHeight = 15;
        lstDevices.Location = new Point(6, 19);
        lstDevices.Name = "lstDevices";
        lstDevices.Size = new Size(348, 397);
        lstDevices.TabIndex = 0;
        lstDevices.SelectedIndexChanged += lstDevices_SelectedIndexChanged;
        lstDevices.DoubleClick += lstDevices_DoubleClick;
        // 
        // lblDevicesHint
        // 
        lblDevicesHint.Dock = DockStyle.Bottom;
        lblDevicesHint.ForeColor = Color.DimGray;
        lblDevicesHint.Location = new Point(6, 416);
        lblDevicesHint.Name = "lblDevicesHint";
        lblDevicesHint.Size = new Size(348, 30);
        lblDevicesHint.TabIndex = 1;
        lblDevicesHint.Text = "Cihaza çift tıklayın: IP ve port okuyucu formuna aktarılır.";
        // 
        // panelTop
        // 
        panelTop.Controls.Add(chkUdpConfig);
        panelTop.Controls.Add(btnStopListen);
        panelTop.Controls.Add(btnSearch);
        panelTop.Controls.Add(btnConnect);
        panelTop.Controls.Add(numPort);
        panelTop.Controls.Add(lblPort);
        panelTop.Controls.Add(txtIp);
        panelTop.Controls.Add(lblIp);
        panelTop.Dock = DockStyle.Top;
        panelTop.Location = new Point(0, 0);
        panelTop.Name = "panelTop";
        panelTop.Size = new Size(1014, 44);
        panelTop.TabIndex = 0;
        // 
        // lblIp
        // 
        lblIp.AutoSize = true;
        lblIp.Location = new Point(12, 14);
        lblIp.Name = "lblIp";
        lblIp.Size = new Size(21, 15);
        lblIp.TabIndex = 0;
        lblIp.Text = "IP";
        // 
        // txtIp
        // 
        txtIp.Location = new Point(39, 11);
        txtIp.Name = "txtIp";
        txtIp.Size = new Size(140, 23);
        txtIp.TabIndex = 1;
        // 
        // lblPort
        // 
        lblPort.AutoSize = true;
        lblPort.Location = new Point(190, 14);
        lblPort.Name = "lblPort";
        lblPort.Size = new Size(30, 15);
        lblPort.TabIndex = 2;
        lblPort.Text = "Port";
        // 
        // numPort
        // 
        numPort.Location = new Point(226, 11);
        numPort.Maximum = new decimal(new[] { 65535, 0, 0, 0 });
        numPort.Minimum = new decimal(new[] { 1, 0, 0, 0 });
        numPort.Name = "numPort";
        numPort.Size = new Size(80, 23);
        numPort.TabIndex = 3;
        numPort.Value = new decimal(new[] { 55555, 0, 0, 0 });
        // 
        // btnConnect
        // 
        btnConnect.Location = new Point(316, 10);
        btnConnect.Name = "btnConnect";
        btnConnect.Size = new Size(120, 26);
        btnConnect.TabIndex = 4;
        btnConnect.Text = "Bağlan";
        btnConnect.UseVisualStyleBackColor = true;
        btnConnect.Click += btnConnect_Click;
        // 
        // btnSearch
        // 
        btnSearch.Location = new Point(448, 10);
        btnSearch.Name = "btnSearch";
        btnSearch.Size = new Size(120, 26);
        btnSearch.TabIndex = 5;
        btnSearch.Text = "Cihaz Ara";
        btnSearch.UseVisualStyleBackColor = true;
        btnSearch.Click += btnSearch_Click;
        // 
        // btnStopListen
        // 
        btnStopListen.Location = new Point(580, 10);
        btnStopListen.Name = "btnStopListen";
        btnStopListen.Size = new Size(140, 26);
        btnStopListen.TabIndex = 6;
        btnStopListen.Text = "Dinlemeyi Durdur";
        btnStopListen.UseVisualStyleBackColor = true;
        btnStopListen.Click += btnStopListen_Click;
        // 
        // chkUdpConfig
        // 
        chkUdpConfig.AutoSize = true;
        chkUdpConfig.Checked = true;
        chkUdpConfig.CheckState = CheckState.Checked;
        chkUdpConfig.Location = new Point(732, 14);
        chkUdpConfig.Name = "chkUdpConfig";
        chkUdpConfig.Size = new Size(185, 19);
        chkUdpConfig.TabIndex = 7;
        chkUdpConfig.Text = "Ayarları UDP (MAC) ile yaz";
        chkUdpConfig.UseVisualStyleBackColor = true;
        // 
        // grpLog
        // 
        grpLog.Controls.Add(lstLog);
        grpLog.Controls.Add(panelLogButtons);
        grpLog.Dock = DockStyle.Bottom;
        grpLog.Location = new Point(0, 496);
        grpLog.Name = "grpLog";
        grpLog.Padding = new Padding(6, 3, 6, 6);
        grpLog.Size = new Size(1014, 185);
        grpLog.TabIndex = 1;
        grpLog.TabStop = false;
        grpLog.Text = "İşlem Kaydı";
        // 
        // lstLog
        // 
        lstLog.Dock = DockStyle.Fill;
        lstLog.FormattingEnabled = true;
        lstLog.HorizontalScrollbar = true;
        lstLog.IntegralHeight = false;
        lstLog.ItemHeight = 15;
        lstLog.Location = new Point(6, 19);
        lstLog.Name = "lstLog";
        lstLog.Size = new Size(1002, 122);
        lstLog.TabIndex = 0;
        // 
        // panelLogButtons
        // 
        panelLogButtons.Controls.Add(btnClose);
        panelLogButtons.Controls.Add(btnSelectDevice);
        panelLogButtons.Controls.Add(btnClearLog);
        panelLogButtons.Dock = DockStyle.Bottom;
        panelLogButtons.Location = new Point(6, 141);
        panelLogButtons.Name = "panelLogButtons";
        panelLogButtons.Size = new Size(1002, 38);
        panelLogButtons.TabIndex = 1;
        // 
        // btnClearLog
        // 
        btnClearLog.Location = new Point(6, 5);
        btnClearLog.Name = "btnClearLog";
        btnClearLog.Size = new Size(120, 28);
        btnClearLog.TabIndex = 0;
        btnClearLog.Text = "Kaydı Temizle";
        btnClearLog.UseVisualStyleBackColor = true;
        btnClearLog.Click += btnClearLog_Click;
        // 
        // btnSelectDevice
        // 
        btnSelectDevice.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnSelectDevice.Location = new Point(706, 5);
        btnSelectDevice.Name = "btnSelectDevice";
        btnSelectDevice.Size = new Size(170, 28);
        btnSelectDevice.TabIndex = 1;
        btnSelectDevice.Text = "Seçili Cihazı Kullan";
        btnSelectDevice.UseVisualStyleBackColor = true;
        btnSelectDevice.Click += btnSelectDevice_Click;
        // 
        // btnClose
        // 
        btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnClose.DialogResult = DialogResult.Cancel;
        btnClose.Location = new Point(882, 5);
        btnClose.Name = "btnClose";
        btnClose.Size = new Size(110, 28);
        btnClose.TabIndex = 2;
        btnClose.Text = "Kapat";
        btnClose.UseVisualStyleBackColor = true;
        // 
        // DeviceDiscoveryForm
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = btnClose;
        ClientSize = new Size(1014, 681);
        Controls.Add(panelRight);
        Controls.Add(grpDevices);
        Controls.Add(panelTop);
        Controls.Add(grpLog);
        MinimumSize = new Size(1030, 720);
        Name = "DeviceDiscoveryForm";
        StartPosition = FormStartPosition.CenterScreen;
        Text = "Cihaz Ara ve Ağ Yapılandırma";
        FormClosed += DeviceDiscoveryForm_FormClosed;
        Shown += DeviceDiscoveryForm_Shown;
        panelRight.ResumeLayout(false);
        grpTest.ResumeLayout(false);
        grpTest.PerformLayout();
        ((ISupportInitialize)numSoundCount).EndInit();
        ((ISupportInitialize)numHandshakeCode).EndInit();
        ((ISupportInitialize)numHandshakeInterval).EndInit();
        ((ISupportInitialize)numRoleMs).EndInit();
        ((ISupportInitialize)numRoleRepeat).EndInit();
        grpNet.ResumeLayout(false);
        grpNet.PerformLayout();
        grpDevices.ResumeLayout(false);
        panelTop.ResumeLayout(false);
        panelTop.PerformLayout();
        ((ISupportInitialize)numPort).EndInit();
        grpLog.ResumeLayout(false);
        panelLogButtons.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion Designer

    /// <summary>
    /// initialIp fills both the connection field and the "new IP" field. initialPort is applied
    /// only within 1–65535; otherwise numPort keeps its designer value.
    /// </summary>
    public DeviceDiscoveryForm(string initialIp = null, int? initialPort = null)
    {
        InitializeComponent();

        if (!string.IsNullOrWhiteSpace(initialIp))
        {
            txtIp.Text = initialIp.Trim();
            txtNetIp.Text = initialIp.Trim();
        }

        // Assigning a value outside the NumericUpDown Minimum/Maximum would throw, so out-of-range
        // ports are ignored.
        if (initialPort.HasValue && initialPort.Value > 0 && initialPort.Value <= 65535)
        {
            numPort.Value = initialPort.Value;
        }

        // These intervals are only initial values: btnHandshake_Click and btnRoleLoopStart_Click
        // overwrite the handshake and relay intervals from the numeric fields. The countdown
        // refreshes every 100 ms.
        _handshakeTimer = new System.Windows.Forms.Timer(components) { Interval = 15000 };
        _roleTimer = new System.Windows.Forms.Timer(components) { Interval = 500 };
        _countdownTimer = new System.Windows.Forms.Timer(components) { Interval = 100 };
        _handshakeTimer.Tick += async (_, _) => await OnHandshakeTickAsync();
        _roleTimer.Tick += async (_, _) => await OnRoleTickAsync();
        _countdownTimer.Tick += (_, _) => UpdateHandshakeCountdown();

        // Listener callbacks are routed through AppendLog and Ui, so they may be raised from any
        // thread. RawMessage logs every UDP text together with its sender IP.
        _listener.LogMessage += AppendLog;
        _listener.DeviceDiscovered += OnDeviceDiscovered;
        _listener.SetAckReceived += OnSetAckReceived;
        _listener.RawMessage += (text, ip) => AppendLog($"UDP: {text} ({ip})");

        _connection.LogMessage += AppendLog;
        _connection.CardRead += (card) => AppendLog("<- Kart okundu: " + card);
        // ApplyConfigResponse writes text boxes, so it runs through Ui to reach the UI thread.
        _connection.ConfigResponse += (resp) => Ui(() => ApplyConfigResponse(resp));
        // When the connection drops, StopTimers runs so the handshake and relay loops stop sending
        // to a closed connection.
        _connection.ConnectionChanged += (connected) => Ui(() =>
        {
            btnConnect.Text = connected ? "Bağlantıyı Kapat" : "Bağlan";
            if (!connected)
                StopTimers();
        });
    }

    /// <summary>
    /// Bulunan cihazı listeye ekler; bekleyen bir MAC/genel-arama okuması varsa
    /// eşleşen (veya genel aramada MAC'li ilk gelen) kayıtla TCS'i tamamlar.
    /// </summary>
    private void OnDeviceDiscovered(RfidDeviceInfo info)
    {
        // All work runs inside Ui, so _discovered and the pending-read fields are only touched on
        // the UI thread.
        Ui(() =>
        {
            UpsertDiscoveredDevice(info);

            var tcs = _pendingReadTcs;
            // Records without a MAC never complete a read. With no pending MAC (a general search),
            // the first record that carries a MAC wins. Otherwise the MACs must match ignoring
            // case, so "aabbccddeeff" matches a pending "AABBCCDDEEFF".
            if (tcs != null && !string.IsNullOrEmpty(info.MacAddress)
                && (string.IsNullOrEmpty(_pendingReadMac)
                    || string.Equals(info.MacAddress, _pendingReadMac, StringComparison.OrdinalIgnoreCase)))
            {
                // The pending fields are cleared before the result is set so that later replies
                // are not treated as this read. TrySetResult does not throw if the task is already
                // complete.
                _pendingReadTcs = null;
                _pendingReadMac = null;
                tcs.TrySetResult(info);
            }
        });
    }

    private void OnSetAckReceived(string mac, string result)
    {
        // Any result other than "err", compared ignoring case, is taken as a saved configuration
        // and triggers a delayed re-search.
        Ui(() =>
        {
            AppendLog($"<- SETACK: mac={mac}, result={result}");
            // result=err değilse ayarlar kaydedildi ve cihaz yeniden başlıyor —
            // yeniden açıldıktan sonra kendini göstermesi
            // için genel arama (UDP SEARCH) dene; yeni IP listede görünür.
            if (!result.Equals("err", StringComparison.OrdinalIgnoreCase))
            {
                AppendLog("Cihaz yeniden başlıyor — ~4 sn sonra otomatik arama yapılacak.");
                // Not awaited: the handler returns at once and the search runs about 4 s later on
                // its own.
                _ = AutoResearchAsync();
            }
        });
    }

    /// <summary>Yeniden boot'a zaman tanımak için kısa gecikme sonrası genel arama.</summary>
    private async Task AutoResearchAsync()
    {
        try { await Task.Delay(4000); }
        catch { return; }
        // Checked after the delay because the form may have closed while waiting. Without it a UDP
        // search would be sent on a disposed listener.
        if (_closing || IsDisposed) return;
        Ui(() =>
        {
            // Unlike Search, this does not clear the list, so existing rows stay and the rebooted
            // device is upserted with its new IP.
            _listener.SendSearch();
            UpdateListenState();
        });
    }

    /// <summary>
    /// Adds or replaces one discovered device, logs it and rebuilds the list only when its
    /// displayed text is new or has changed. A record with neither a MAC nor an IP is ignored.
    /// </summary>
    private void UpsertDiscoveredDevice(RfidDeviceInfo info)
    {
        bool isNew;
        bool hasMac = !string.IsNullOrEmpty(info.MacAddress);
        string key = hasMac ? info.MacAddress : info.IpAddress;
        if (string.IsNullOrEmpty(key)) return;

        if (hasMac)
        {
            // Aynı IP için daha önce MAC'siz kayıt eklenmiş olabilir — MAC ile tanındığında eski kaydı temizle.
            if (!string.IsNullOrEmpty(info.IpAddress)
                && _discovered.TryGetValue(info.IpAddress, out var oldAtIp)
                && string.IsNullOrEmpty(oldAtIp.MacAddress))
            {
                _discovered.Remove(info.IpAddress);
            }
        }
        else
        {
            // Legacy SOLVEREN_INFO (MAC yok) — MAC'li aynı-IP kaydı varsa atla; yoksa IP anahtarıyla ekle.
            foreach (var v in _discovered.Values)
            {
                if (!string.IsNullOrEmpty(v.MacAddress) && v.IpAddress == info.IpAddress)
                    return;
            }
        }

        // The record is always stored so fields not shown in the list stay current. Logging and
        // list rebuilding happen only for a new key or changed display text.
        isNew = !_discovered.TryGetValue(key, out var prev) || DisplayTextFor(prev) != DisplayTextFor(info);
        _discovered[key] = info;
        if (!isNew) return;

        if (hasMac)
            AppendLog($"Cihaz: {info.IpAddress} / {info.DeviceName} / MAC={info.MacAddress} / {info.Mode}");
        else
            AppendLog($"Cihaz bulundu: DisplayName = {info.DeviceName}, IP = {info.IpAddress}");
        RefreshDeviceList();
    }

    /// <summary>
    /// Rebuilds every row from _discovered and restores the previous selection by key. Restoring it
    /// raises SelectedIndexChanged, which rewrites txtIp and the network fields from the device
    /// record, so unsaved edits in those fields are replaced.
    /// </summary>
    private void RefreshDeviceList()
    {
        string previousKey = (lstDevices.SelectedItem as DeviceRow)?.Key;
        lstDevices.BeginUpdate();
        try
        {
            lstDevices.Items.Clear();
            foreach (var kv in _discovered)
            {
                lstDevices.Items.Add(new DeviceRow
                {
                    Device = kv.Value,
                    DisplayText = DisplayTextFor(kv.Value),
                    Key = kv.Key,
                });
            }
            if (previousKey != null)
            {
                for (int i = 0; i < lstDevices.Items.Count; i++)
                {
                    if (lstDevices.Items[i] is DeviceRow r && r.Key == previousKey)
                    {
                        lstDevices.SelectedIndex = i;
                        break;
                    }
                }
            }
        }
        finally
        {
            lstDevices.EndUpdate();
        }
    }

    /// <summary>Liste satırı: yeni biçimli cihaz "IP / Ad / MAC / Mod", eski "IP / Ad".</summary>
    private static string DisplayTextFor(RfidDeviceInfo d)
    {
        if (string.IsNullOrEmpty(d.MacAddress))
            return $"{d.IpAddress} / {d.DeviceName}";
        // A device in DHCP fallback shows a fixed note instead of its Mode, so the list makes
        // clear the address may not be the one expected.
        string mode = d.IsDhcpFallbackToStatic ? "Otomatik (fallback statik IP)" : d.Mode;
        return $"{d.IpAddress} / {d.DeviceName} / MAC={d.MacAddress} / {mode}";
    }

    /// <summary>
    /// Each time the form is shown it starts with a search, which clears the list if the listener
    /// is not already running.
    /// </summary>
    private void DeviceDiscoveryForm_Shown(object sender, EventArgs e) => Search();

    /// <summary>
    /// _closing is set before anything else so that callbacks still in flight are dropped by Ui.
    /// The try/catch blocks keep teardown errors from escaping the close event.
    /// </summary>
    private void DeviceDiscoveryForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        _closing = true;
        StopTimers();
        try { _listener.Dispose(); } catch { /* ignore */ }
        try { _connection.DisposeAsync(); } catch { /* ignore */ }
    }

    private static bool TryParseEndpoint(string input, out string host, out int port)
    {
        host = "";
        port = RfidNetworkConfigurator.TcpPort;
        if (string.IsNullOrWhiteSpace(input)) return false;
        input = input.Trim();
        int idx = input.LastIndexOf(':');
        if (idx > 0 && idx < input.Length - 1 && int.TryParse(input[(idx + 1)..], out int p))
        {
            host = input[..idx].Trim();
            port = p;
        }
        else
        {
            host = input;
        }
        return host.Length > 0;
    }

    /// <summary>
    /// Acts as a toggle. When a connection is open it stops the timers before disconnecting;
    /// otherwise it connects.
    /// </summary>
    private async void btnConnect_Click(object sender, EventArgs e)
    {
        try
        {
            if (_connection.IsConnected)
            {
                StopTimers();
                await _connection.DisconnectAsync();
                return;
            }

            if (!TryParseEndpoint(txtIp.Text, out var host, out var port))
            {
                AppendLog("Geçersiz IP / port.");
                return;
            }
            // A port written in the IP field ("host:port") overrides numPort; numPort is used only
            // when the text has no colon.
            int useport = txtIp.Text.Contains(':') ? port : (int)numPort.Value;
            await _connection.ConnectAsync(host, useport);
        }
        catch (Exception ex)
        {
            AppendLog("Bağlantı hatası: " + ex.Message);
        }
    }

    /// <summary>UDP SEARCH gönderir; dinleme kapalıysa önce listeyi sıfırlar.</summary>
    private void Search()
    {
        // Dinleme kapalıysa (ilk açılış veya durdurulmuş) listeyi sıfırla.
        if (!_listener.IsListening)
        {
            _discovered.Clear();
            lstDevices.Items.Clear();
        }
        _listener.SendSearch();
        UpdateListenState();
    }

    private void btnSearch_Click(object sender, EventArgs e) => Search();

    private void btnStopListen_Click(object sender, EventArgs e)
    {
        _listener.Stop();
        UpdateListenState();
    }

    /// <summary>
    /// The stop button is enabled exactly when the listener reports that it is listening, so this
    /// must run after any call that starts or stops it.
    /// </summary>
    private void UpdateListenState()
    {
        btnStopListen.Enabled = _listener.IsListening;
    }

    /// <summary>
    /// Copying the device IP replaces the whole text of txtIp, including any ":port" suffix.
    /// ApplyDevice then fills the network configuration fields.
    /// </summary>
    private void lstDevices_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (lstDevices.SelectedItem is not DeviceRow row) return;
        // Seçilen cihazın IP'sini üst alana aktar.
        if (!string.IsNullOrEmpty(row.Device.IpAddress))
            txtIp.Text = row.Device.IpAddress;
        ApplyDevice(row.Device);
    }

    private void lstDevices_DoubleClick(object sender, EventArgs e) => PickSelectedDevice();

    private void btnSelectDevice_Click(object sender, EventArgs e) => PickSelectedDevice();

    /// <summary>
    /// Shared by double-click and the select button. A row without an IP is refused. On success it
    /// closes the dialog with OK, and the port is always the fixed TcpPort.
    /// </summary>
    private void PickSelectedDevice()
    {
        if (lstDevices.SelectedItem is not DeviceRow row || string.IsNullOrWhiteSpace(row.Device.IpAddress))
        {
            AppendLog("Önce listeden bir cihaz seçin.");
            return;
        }
        SelectedIp = row.Device.IpAddress;
        SelectedPort = RfidNetworkConfigurator.TcpPort;
        SelectedDeviceName = row.Device.DeviceName ?? "";
        AppendLog("Cihaz seçildi: " + SelectedIp);
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// Acts as a toggle. Starting resets the count and the last-tick time so the countdown begins
    /// at the full interval. The first handshake goes out only after one full interval, because a
    /// WinForms timer first ticks after its Interval.
    /// </summary>
    private void btnHandshake_Click(object sender, EventArgs e)
    {
        if (_handshakeTimer.Enabled)
        {
            _handshakeTimer.Stop();
            StopHandshakeCountdown();
            btnHandshake.Text = "HandShake Başlat";
            AppendLog("HandShake durduruldu.");
            return;
        }

        int interval = (int)numHandshakeInterval.Value;
        // numHandshakeInterval has a minimum of 100, so this guard only matters if the designer
        // limits change.
        if (interval <= 0) { AppendLog("Geçersiz HandShake periyodu."); return; }
        _handshakeTimer.Interval = interval;
        _handshakeCount = 0;
        _handshakeLastTickUtc = DateTime.UtcNow;
        UpdateHandshakeCountdown();
        _countdownTimer.Start();
        _handshakeTimer.Start();
        btnHandshake.Text = "HandShake Durdur";
        AppendLog($"HandShake başladı ({interval} ms).");
    }

    /// <summary>
    /// The count and last-tick time change only after a successful send. After failures the
    /// countdown stays at 0 until a send succeeds again.
    /// </summary>
    private async Task OnHandshakeTickAsync()
    {
        try
        {
            // Two-byte frame: command byte, then the code from the numeric field (0–255, default
            // 99). The code is read at each tick, so changes apply to the next send.
            await _connection.SendAsync(new byte[] { Cmd.HandShake, (byte)numHandshakeCode.Value });
            _handshakeCount++;
            _handshakeLastTickUtc = DateTime.UtcNow;
        }
        catch (Exception ex)
        {
            AppendLog("HandShake hatası: " + ex.Message);
        }
    }

    /// <summary>
    /// Uses the current field value rather than the running timer interval, so editing the field
    /// mid-run changes only the display. Example: interval 15000 ms with 3200 ms elapsed gives
    /// 11800 ms, shown as "11.8" in the culture's decimal format.
    /// </summary>
    private void UpdateHandshakeCountdown()
    {
        int intervalMs = (int)numHandshakeInterval.Value;
        double elapsedMs = (DateTime.UtcNow - _handshakeLastTickUtc).TotalMilliseconds;
        int remainingMs = intervalMs - (int)elapsedMs;
        if (remainingMs < 0) remainingMs = 0;
        lblHandshakeInfo.Text = $"{_handshakeCount} adet / {remainingMs / 1000.0:0.0} sn";
    }

    /// <summary>
    /// The countdown stops but the count stays visible.
    /// </summary>
    private void StopHandshakeCountdown()
    {
        _countdownTimer.Stop();
        lblHandshakeInfo.Text = $"{_handshakeCount} adet / 0,0 sn";
    }

    /// <summary>
    /// Period = pause in seconds plus the pulse length. A 500 ms pulse with a 2 s pause gives 2500
    /// ms; with a 0 s pause it gives 500 ms, so a new pulse starts as the previous one ends.
    /// </summary>
    private void btnRoleLoopStart_Click(object sender, EventArgs e)
    {
        int pulseMs = (int)numRoleMs.Value;
        int repeatSec = (int)numRoleRepeat.Value;
        int repeatMs = repeatSec * 1000 + pulseMs;
        if (repeatMs <= 0) repeatMs = pulseMs;
        _roleTimer.Interval = repeatMs;
        _roleCount = 0;
        _roleTimer.Start();
        btnRoleLoopStart.Enabled = false;
        btnRoleLoopStop.Enabled = true;
        AppendLog($"Role Çek-Bırak döngüsü başladı ({repeatMs} ms).");
    }

    private void btnRoleLoopStop_Click(object sender, EventArgs e)
    {
        _roleTimer.Stop();
        btnRoleLoopStart.Enabled = true;
        btnRoleLoopStop.Enabled = false;
        AppendLog("Role Çek-Bırak durduruldu.");
    }

    /// <summary>
    /// The pulse length goes out as a little-endian 16-bit value after the command byte. Example:
    /// 500 becomes 0xF4 then 0x01. The field's maximum of 65535 fits in two bytes.
    /// </summary>
    private async Task OnRoleTickAsync()
    {
        try
        {
            int ms = (int)numRoleMs.Value;
            byte low = (byte)(ms & 0xFF);
            byte high = (byte)((ms >> 8) & 0xFF);
            await _connection.SendAsync(new byte[] { Cmd.RoleCekBirak, low, high });
            _roleCount++;
            lblRoleInfo.Text = $"{_roleCount} adet";
        }
        catch (Exception ex)
        {
            AppendLog("Röle hatası: " + ex.Message);
        }
    }

    /// <summary>
    /// Sends the command byte followed by the beep count (1–255). The log line is written only
    /// after the send succeeds.
    /// </summary>
    private async void btnPlaySound_Click(object sender, EventArgs e)
    {
        try
        {
            await _connection.SendAsync(new byte[] { Cmd.SesCal, (byte)numSoundCount.Value });
            AppendLog($"-> Ses Çal ({(int)numSoundCount.Value})");
        }
        catch (Exception ex)
        {
            AppendLog("Ses çalma hatası: " + ex.Message);
        }
    }

    /// <summary>
    /// Single-byte command with no arguments. Unlike the relay loop, nothing here releases the
    /// relay.
    /// </summary>
    private async void btnRelayOn_Click(object sender, EventArgs e)
    {
        try
        {
            await _connection.SendAsync(new byte[] { Cmd.RoleCek });
            AppendLog("-> Role Çek");
        }
        catch (Exception ex)
        {
            AppendLog("Röle hatası: " + ex.Message);
        }
    }

    /// <summary>
    /// Single-byte release command, the counterpart of btnRelayOn_Click.
    /// </summary>
    private async void btnRelayOff_Click(object sender, EventArgs e)
    {
        try
        {
            await _connection.SendAsync(new byte[] { Cmd.RoleBirak });
            AppendLog("-> Role Bırak");
        }
        catch (Exception ex)
        {
            AppendLog("Röle hatası: " + ex.Message);
        }
    }

    private void btnClearLog_Click(object sender, EventArgs e) => lstLog.Items.Clear();

    // ── Ağ yapılandırma (sağ üst) ──

    /// <summary>Ağ yapılandırma alanı ve test cihazı aynı IP'yi kullanır.</summary>
    private bool TryGetNetDeviceIp(out string ip)
    {
        ip = (txtIp.Text ?? "").Trim();
        if (TryParseEndpoint(ip, out string host, out _))
            ip = host;
        if (!IPAddress.TryParse(ip, out _))
        {
            AppendLog("Geçersiz cihaz IP adresi.");
            return false;
        }
        return true;
    }

    /// <summary>UDP yazma için geçerli 12 haneli MAC zorunlu.</summary>
    private bool TryGetTargetMac(out string mac)
    {
        mac = RfidNetworkConfigurator.NormalizeMac(txtNetMac.Text);
        if (mac.Length != 12)
        {
            AppendLog("UDP yöntemi için geçerli MAC (12 hane) gerekli. Listeden cihaz seçin veya MAC girin.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Heartbeat seconds above 3 are shown as a value, e.g. 10 → "10 sn". Values of 3 or less show
    /// as off.
    /// </summary>
    private static string WatchdogText(int hb) =>
        hb > 3 ? $"{hb} sn" : "Kapalı";

    /// <summary>
    /// Bir SOLVEREN_INFO/LEGACY cihaz kaydını ağ yapılandırma alanlarına aktarır.
    /// Hem liste seçimi hem "Ayarları Oku" yoluyla kullanılır.
    /// Alanlar cihaz bilgisi varsa güncellenir (üstüne yazılır), yoksa dokunulmaz.
    /// </summary>
    private void ApplyDevice(RfidDeviceInfo dev)
    {
        if (!string.IsNullOrEmpty(dev.MacAddress)) txtNetMac.Text = dev.MacAddress;
        if (!string.IsNullOrEmpty(dev.DeviceName)) txtNetDeviceName.Text = dev.DeviceName;
        if (!string.IsNullOrEmpty(dev.Id)) txtNetDeviceId.Text = dev.Id;
        // "Yeni IP" alanı = cihazın şu an kullandığı IP.
        if (!string.IsNullOrEmpty(dev.IpAddress)) txtNetIp.Text = dev.IpAddress;
        if (!string.IsNullOrEmpty(dev.Subnet)) txtNetSubnet.Text = dev.Subnet;
        if (!string.IsNullOrEmpty(dev.Gateway)) txtNetGateway.Text = dev.Gateway;
        if (!string.IsNullOrEmpty(dev.Dns)) txtNetDns1.Text = dev.Dns;
        if (!string.IsNullOrEmpty(dev.Dns2)) txtNetDns2.Text = dev.Dns2;
        SetNetMode(dev.Mode);
        ShowNetInfo(dev);
        lblNetWarning.Text = dev.IsDhcpFallbackToStatic ? DhcpFallbackWarning : "";
    }

    /// <summary>
    /// The comparison ignores case. Any value other than STATIC or DHCP, including null, leaves the
    /// label empty and gray.
    /// </summary>
    private void SetNetMode(string configMode)
    {
        if (string.Equals(configMode, "STATIC", StringComparison.OrdinalIgnoreCase))
        {
            lblNetMode.Text = "🔒 Sabit IP tanımlı (STATIC)";
            lblNetMode.ForeColor = Color.Green;
        }
        else if (string.Equals(configMode, "DHCP", StringComparison.OrdinalIgnoreCase))
        {
            lblNetMode.Text = "🔄 Otomatik IP (DHCP)";
            lblNetMode.ForeColor = Color.RoyalBlue;
        }
        else
        {
            lblNetMode.Text = "";
            lblNetMode.ForeColor = Color.Gray;
        }
    }

    /// <summary>
    /// Dumps the raw record, including both the configured Mode and the Active mode, into the
    /// read-only multi-line box as six lines.
    /// </summary>
    private void ShowNetInfo(RfidDeviceInfo d)
    {
        string info = $"Seçilen Mod : {d.Mode}      Aktif Mod : {d.Active}\r\n" +
                      $"IP   : {d.IpAddress}      SN : {d.Subnet}\r\n" +
                      $"GW   : {d.Gateway}      DNS1 : {d.Dns}      DNS2 : {d.Dns2}\r\n" +
                      $"Host : {d.DeviceName}      ID : {d.Id}\r\n" +
                      $"MAC  : {d.MacAddress}      Watchdog : {WatchdogText(d.HeartbeatSec)}\r\n" +
                      $"Firmware : {d.Version}      Model : {d.Model}";
        txtNetInfo.Text = info;
    }

    /// <summary>TCP yoluyla gelen ayar yanıtını veya ERR|... bildirimini işler.</summary>
    private void ApplyConfigResponse(string resp)
    {
        if (string.IsNullOrWhiteSpace(resp)) return;
        // Firmware ERR bildirimi gönderebilir (ör. ERR|KEY|...).
        if (resp.StartsWith("ERR", StringComparison.OrdinalIgnoreCase))
        {
            HandleErrResponse(resp);
            return;
        }
        var info = RfidNetworkConfigurator.ParseDeviceInfo(resp);
        if (info == null)
        {
            AppendLog("Ayar yanıtı tanınmadı, alanlar doldurulamadı.");
            return;
        }
        ApplyDevice(info);
        AppendLog($"Ayarlar yüklendi — Seçilen: {info.Mode}, Aktif: {info.Active}, MAC: {info.MacAddress}, " +
                  $"ID: {info.Id}, Sürüm: {info.Version}, Watchdog: {WatchdogText(info.HeartbeatSec)}");
    }

    /// <summary>Firmware ERR bildirimlerini okunaklı Türkçe işler (ör. ERR|KEY|...).</summary>
    private void HandleErrResponse(string resp)
    {
        string[] parts = (resp ?? "").Split('|');
        string kind = parts.Length > 1 ? parts[1].Trim() : "";

        if (kind.Equals("KEY", StringComparison.OrdinalIgnoreCase))
        {
            AppendLog("⚠ Kimlik anahtarı (CONFIG_KEY) hatalı veya eksik — Kimlik anahtarı alanını kontrol edin.");
            return;
        }
        AppendLog("⚠ Cihaz hata döndürdü: " + resp);
    }

    /// <summary>UDP yönteminin sonucunu (TIMEOUT / err / diğer) gösterir.</summary>
    private void LogUdpResult(string op, string resp)
    {
        if (string.Equals(resp, "TIMEOUT", StringComparison.OrdinalIgnoreCase))
            AppendLog($"<- [UDP] {op}: gönderildi, ACK beklenmedi (cihaz yeniden başlamış olabilir).");
        else if (string.Equals(resp, "err", StringComparison.OrdinalIgnoreCase))
            AppendLog($"<- [UDP] {op} REDDEDİLDİ (result=err) — kimlik anahtarı hatalı olabilir.");
        else
            AppendLog($"<- [UDP] {op} sonucu: result={resp}");
    }

    /// <summary>TCP yolundan gelen DHCP/STATIC/silme sonucunu gösterir.</summary>
    private void LogTcpConfigResult(string op, string resp)
    {
        if (resp != null && resp.StartsWith("ERR", StringComparison.OrdinalIgnoreCase))
        {
            HandleErrResponse(resp);
            return;
        }
        AppendLog($"<- {op} yanıtı: {resp}");
    }

    /// <summary>
    /// The four buttons are disabled while a request runs so overlapping requests cannot be
    /// started. Each handler re-enables them in finally, even after early returns.
    /// </summary>
    private void SetNetButtonsEnabled(bool enabled)
    {
        btnReadConfig.Enabled = enabled;
        btnSetDhcp.Enabled = enabled;
        btnSetStatic.Enabled = enabled;
        btnClearConfig.Enabled = enabled;
    }

    /// <summary>
    /// Reads settings by one of three paths, tried in order: UDP search (when the checkbox is on),
    /// the already-open TCP connection, or a one-shot TCP read to the IP in txtIp.
    /// </summary>
    private async void btnReadConfig_Click(object sender, EventArgs e)
    {
        // UDP seçiliyse SEARCH (MAC'li veya genel) ile okur —
        // henüz TCP'ye çıkmamış cihazlar için tek okuma yolu.
        // Yanıt cihazın kendi SOLVEREN_INFO'sudur; OnDeviceDiscovered MAC'e göre eşleştirir.
        SetNetButtonsEnabled(false);
        try
        {
            if (chkUdpConfig.Checked)
            {
                // The listener must be running before the search goes out, or the reply would not
                // be received.
                if (!_listener.Start())
                {
                    AppendLog("Okuma için UDP dinleme başlatılamadı.");
                    return;
                }
                UpdateListenState();

                // MAC geçerliyse MAC'li arama + eşleşen yanıt; değilse genel arama.
                string normalized = RfidNetworkConfigurator.NormalizeMac(txtNetMac.Text);
                bool validMac = normalized.Length == 12;
                // The pending fields are set before SendSearch so that even a very fast reply is
                // matched in OnDeviceDiscovered.
                var tcs = new TaskCompletionSource<RfidDeviceInfo>();
                _pendingReadMac = validMac ? normalized : null;
                _pendingReadTcs = tcs;

                AppendLog(validMac
                    ? $"-> [UDP] Ayarlar okunuyor (MAC {normalized})..."
                    : "-> [UDP] Ayarlar okunuyor (genel arama — MAC yok)...");
                _listener.SendSearch(validMac ? normalized : null);

                // Waits at most 3 s. Reading Result does not block here because it is only read
                // when the task has already completed.
                var completed = await Task.WhenAny(tcs.Task, Task.Delay(3000));
                if (completed == tcs.Task && tcs.Task.Result != null)
                {
                    var dev = tcs.Task.Result;
                    ApplyDevice(dev);
                    AppendLog($"<- [UDP] Ayarlar yüklendi — Seçilen: {dev.Mode}, Aktif: {dev.Active}, " +
                              $"MAC: {dev.MacAddress}, ID: {dev.Id}, Sürüm: {dev.Version}, " +
                              $"Watchdog: {WatchdogText(dev.HeartbeatSec)}");
                }
                else
                {
                    AppendLog("<- [UDP] Okuma zaman aşımı: cihazdan SOLVEREN_INFO gelmedi. " +
                              "(Cihazda güncel firmware yüklü mü? Aynı ağda mı?)");
                }
                // Zaman aşımında bekleyen okumayı bırak; geç gelen kayıt normal listeye düşer.
                _pendingReadTcs = null;
                _pendingReadMac = null;
                return;
            }

            if (_connection.IsConnected)
            {
                // Zaten açık TCP bağlantısı varsa onun üzerinden oku.
                AppendLog("-> [TCP/bağlı] Ayarlar okunuyor (mevcut bağlantı üzerinden 0xA0)...");
                // The reply arrives later through the ConfigResponse event and
                // ApplyConfigResponse, so this handler returns without waiting for it.
                await _connection.SendAsync(new byte[] { Cmd.AyarOku });
                return;
            }

            if (!TryGetNetDeviceIp(out string ip)) return;
            AppendLog("-> [TCP] Ayarlar okunuyor (" + ip + ")...");
            // One-shot read to the given IP, with 3000 as the last argument. The text it returns
            // is handled like a response received over the open connection.
            string resp = await RfidNetworkConfigurator.ReadConfigAsync(ip, 3000);
            AppendLog("<- Cihaz Ayarı: " + resp);
            ApplyConfigResponse(resp);
        }
        catch (Exception ex)
        {
            AppendLog("Ayar okuma hatası: " + ex.Message);
        }
        finally
        {
            SetNetButtonsEnabled(true);
        }
    }

    /// <summary>
    /// Name, ID and key are read before the buttons are disabled. The UDP path targets the device
    /// by MAC with 4000 as the last argument; the TCP path targets the IP in txtIp with 3000.
    /// </summary>
    private async void btnSetDhcp_Click(object sender, EventArgs e)
    {
        string devName = txtNetDeviceName.Text.Trim();
        string devId = txtNetDeviceId.Text.Trim();
        string configKey = txtConfigKey.Text.Trim();
        SetNetButtonsEnabled(false);
        try
        {
            if (chkUdpConfig.Checked)
            {
                if (!TryGetTargetMac(out string mac)) return;
                AppendLog($"-> [UDP] DHCP ayarlanıyor (MAC {mac}, ad: '{devName}', id: {devId})...");
                string resp = await RfidNetworkConfigurator.SetDhcpViaUdpAsync(mac, devName, devId, configKey, 4000);
                LogUdpResult("DHCP", resp);
                return;
            }
            if (!TryGetNetDeviceIp(out string ip)) return;
            AppendLog($"-> [TCP] DHCP ayarlanıyor ({ip}, ad: '{devName}', id: {devId})...");
            string tcpResp = await RfidNetworkConfigurator.SetDhcpAsync(ip, devName, devId, configKey, 3000);
            LogTcpConfigResult("DHCP", tcpResp);
        }
        catch (Exception ex)
        {
            AppendLog("DHCP ayar hatası: " + ex.Message);
        }
        finally
        {
            SetNetButtonsEnabled(true);
        }
    }

    /// <summary>
    /// All addresses are checked before any network call. DNS 2 may be blank and is then passed on
    /// as an empty string. The new IP comes from txtNetIp, while on the TCP path the current device
    /// address comes from txtIp.
    /// </summary>
    private async void btnSetStatic_Click(object sender, EventArgs e)
    {
        string ip = txtNetIp.Text.Trim();
        string subnet = txtNetSubnet.Text.Trim();
        string gateway = txtNetGateway.Text.Trim();
        string dns = txtNetDns1.Text.Trim();
        string dns2 = txtNetDns2.Text.Trim();
        if (!IPAddress.TryParse(ip, out _))
        {
            AppendLog("Geçersiz IP adresi.");
            return;
        }
        if (!IPAddress.TryParse(subnet, out _))
        {
            AppendLog("Geçersiz alt ağ maskesi.");
            return;
        }
        if (!IPAddress.TryParse(gateway, out _))
        {
            AppendLog("Geçersiz ağ geçidi.");
            return;
        }
        if (!IPAddress.TryParse(dns, out _))
        {
            AppendLog("Geçersiz DNS 1.");
            return;
        }
        if (!string.IsNullOrWhiteSpace(dns2) && !IPAddress.TryParse(dns2, out _))
        {
            AppendLog("Geçersiz DNS 2.");
            return;
        }

        string devName = txtNetDeviceName.Text.Trim();
        string devId = txtNetDeviceId.Text.Trim();
        string configKey = txtConfigKey.Text.Trim();
        SetNetButtonsEnabled(false);
        try
        {
            if (chkUdpConfig.Checked)
            {
                if (!TryGetTargetMac(out string mac)) return;
                AppendLog($"-> [UDP] Statik IP ayarlanıyor (MAC {mac} -> {ip}, id: {devId})...");
                string resp = await RfidNetworkConfigurator.SetStaticViaUdpAsync(
                    mac, ip, subnet, gateway, dns, dns2, devName, devId, configKey, 4000);
                LogUdpResult("STATIC", resp);
                return;
            }
            if (!TryGetNetDeviceIp(out string currentIp)) return;
            AppendLog($"-> [TCP] Statik IP ayarlanıyor ({currentIp} -> {ip}, id: {devId})...");
            string tcpResp = await RfidNetworkConfigurator.SetStaticAsync(
                currentIp, ip, subnet, gateway, dns, dns2, devName, devId, configKey, 3000);
            LogTcpConfigResult("Statik IP", tcpResp);
        }
        catch (Exception ex)
        {
            AppendLog("Statik IP ayar hatası: " + ex.Message);
        }
        finally
        {
            SetNetButtonsEnabled(true);
        }
    }

    private async void btnClearConfig_Click(object sender, EventArgs e)
    {
        // The confirmation names the target that will be used: the normalized MAC in UDP mode, or
        // the connection field text in TCP mode.
        var confirm = MessageBox.Show(
            (chkUdpConfig.Checked ? $"MAC {RfidNetworkConfigurator.NormalizeMac(txtNetMac.Text)}" : txtIp.Text.Trim()) +
            " cihazının ağ ayarları silinsin mi?\r\n(Cihaz DHCP varsayılanına döner ve yeniden başlar.)",
            "Ayarları Sil", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        if (confirm != DialogResult.Yes) return;

        SetNetButtonsEnabled(false);
        try
        {
            if (chkUdpConfig.Checked)
            {
                if (!TryGetTargetMac(out string mac)) return;
                AppendLog($"-> [UDP] Ayarlar siliniyor (MAC {mac})...");
                string resp = await RfidNetworkConfigurator.ResetViaUdpAsync(mac, txtConfigKey.Text.Trim(), 4000);
                LogUdpResult("RESET", resp);
                return;
            }
            if (!TryGetNetDeviceIp(out string ip)) return;
            AppendLog("-> [TCP] Ayarlar siliniyor (" + ip + ")...");
            string tcpResp = await RfidNetworkConfigurator.ClearConfigAsync(ip, txtConfigKey.Text.Trim(), 3000);
            LogTcpConfigResult("Silme", tcpResp);
        }
        catch (Exception ex)
        {
            AppendLog("Ayar silme hatası: " + ex.Message);
        }
        finally
        {
            SetNetButtonsEnabled(true);
        }
    }

    /// <summary>
    /// Called from FormClosed and from the connection-lost handler. Button states are touched only
    /// while the form still has a live handle. The handshake counter label is not reset here.
    /// </summary>
    private void StopTimers()
    {
        _handshakeTimer.Stop();
        _roleTimer.Stop();
        _countdownTimer.Stop();
        if (!IsDisposed && IsHandleCreated)
        {
            btnHandshake.Text = "HandShake Başlat";
            btnRoleLoopStart.Enabled = true;
            btnRoleLoopStop.Enabled = false;
        }
    }

    // ── Log ──

    private void AppendLog(string message)
    {
        Ui(() =>
        {
            lstLog.Items.Add($"{DateTime.Now:HH:mm:ss.fff}  {message}");
            while (lstLog.Items.Count > MaxLogLines)
                lstLog.Items.RemoveAt(0);
            lstLog.TopIndex = lstLog.Items.Count - 1;
        });
    }

    /// <summary>
    /// Runs the action on the UI thread: asynchronously from other threads, immediately on the UI
    /// thread. Actions are dropped while closing, after disposal, or before the handle exists. The
    /// catches cover the form being disposed between the check and the invoke.
    /// </summary>
    private void Ui(Action action)
    {
        if (_closing || IsDisposed || !IsHandleCreated)
            return;

        try
        {
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { }
    }


    /// <summary>
    /// ListBox shows each row through ToString. Key matches the _discovered key so that
    /// RefreshDeviceList can restore the selection.
    /// </summary>
    private sealed class DeviceRow
    {
        public required RfidDeviceInfo Device { get; init; }
        public required string DisplayText { get; init; }
        public required string Key { get; init; }

        public override string ToString() => DisplayText;
    }

    /// <summary>
    /// First byte of each TCP frame sent through _connection. Any arguments follow it, as built in
    /// the send handlers.
    /// </summary>
    private static class Cmd
    {
        public const byte HandShake = 0x99;
        public const byte SesCal = 0x71;
        public const byte RoleCek = 0x40;
        public const byte RoleBirak = 0x41;
        public const byte RoleCekBirak = 0x42;
        public const byte AyarOku = 0xA0;
    }
}
