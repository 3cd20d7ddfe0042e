/*
 * Lets the user view and change the kiosk's settings held in GlobalSetting.AppSettings, and nearly
 * every change is written back at once with GlobalSetting.SaveSettings. The constructor fills the
 * controls through LoadSetting and only then sets loadPageSetting; the handlers that check that
 * flag ignore the values assigned during loading. The form also handles several other jobs:
 * logging in and out, creating a local database (SQLite from a downloaded script, or a SQL Server
 * database named after the school code), starting the sync form, listing reader devices in the
 * grid, choosing a webcam, and the Windows Run registry entry. A label shows how long remains
 * until the BilgisayariKapatSaat time.
 */
using Business.Models;
using Business.Models.Dto;
using Business.Repository;
using KioskWinAppV2;
using KioskWinAppV2.Controllers;
using KioskWinAppV2.Core;
using KioskWinAppV2.Models;
using KioskWinAppV2.Models.ApiDto;
using KioskWinAppV2.Repository;
using KioskWinAppV2.Services;
using KioskWinAppV2.Utils;
using KioskWinAppV2.Views.Reader;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

namespace KioskWinAppV2.Views
{

    public partial class SettingForm : Form
    {
        /// <summary>
        /// Stays false until LoadSetting ends. The handlers for the signal server, the IP text and
        /// BilgisayariKapat and its time return early while it is false. The play sound, topmost,
        /// webcam and password handlers have no such guard, so changing them during loading also
        /// calls SaveSettings.
        /// </summary>
        bool loadPageSetting;
        readonly ClientApiService clientService;
        /// <summary>
        /// Belongs to the hide timer started by the latest LabelGridInfoWrite call; each call
        /// cancels the previous source and replaces it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Filled again by every LoadWebCamList call.
        /// </summary>
        private AForge.Video.DirectShow.FilterInfoCollection videoDevices;
        private AForge.Video.DirectShow.VideoCaptureDevice videoSource;


        /// <summary>
        /// InitializeComponent must run before LoadSetting, because LoadSetting writes to the
        /// controls it creates.
        /// </summary>
        public SettingForm()
        {

            InitializeComponent();
            clientService = new ClientApiService();
            LoadSetting();
        }
        void LoadSetting()
        {
            // Reloads the settings from storage. If the result is null, the else branch creates an
            // empty SettingVariables and the controls keep their designer defaults.
            GlobalSetting.LoadSettings();
            if (GlobalSetting.AppSettings != null)
            {
                chTopmostApp.Checked = GlobalSetting.AppSettings.IsTopmostAppDisable;
                chPlaySound.Checked = GlobalSetting.AppSettings.PlaySound;
                // The chained assignment gives panelDatabase.Enabled the same value as the
                // checkbox.
                chEnableDatabase.Checked = panelDatabase.Enabled = GlobalSetting.AppSettings.EnabledDatabase;
                // The webcam combo is enabled only when capture is on. Changing Checked raises
                // chCaptureWebcam_CheckedChanged, which saves.
                chCaptureWebcam.Checked = cmWebcamList.Enabled = GlobalSetting.AppSettings.CaptureParentWebCam;
                chSignalServerLocal.Checked = GlobalSetting.AppSettings.ModuleIsSignalServer;
                chPasswordEntryActive.Checked = GlobalSetting.AppSettings.PasswordEntryActive;
                // These Text assignments run before loadPageSetting is set, so the TextChanged
                // handlers return without saving.
                txtLocalServerKioskIpAdres.Visible = GlobalSetting.AppSettings.ModuleIsSignalServer;
                txtLocalServerKioskIpAdres.Text = GlobalSetting.AppSettings.SocketLocalKioskUrl;
                chBilgisayariKapat.Checked = GlobalSetting.AppSettings.BilgisayariKapatAktif;
                txtBilgisayariKapatSaat.Text = GlobalSetting.AppSettings.BilgisayariKapatSaat;
                txtBilgisayariKapatSaat.Enabled = GlobalSetting.AppSettings.BilgisayariKapatAktif;
                lblSchoolName.Text = "Okul Adı: " + GlobalSetting.AppSettings.Client.SchoolFullName + "-" + GlobalSetting.AppSettings.Client.SchoolCode;

                // Sync is only offered once a client token exists; login fills the token.
                if (string.IsNullOrWhiteSpace(GlobalSetting.AppSettings?.Client?.Token))
                {
                    btnDataSyncAll.Enabled = false;
                }
                else
                {
                    btnDataSyncAll.Enabled = true;
                }



                LoadWebCamList();
                RefreshReaderList();
                // A stored school code counts as logged in. The button gets the logout text, and
                // btnLogout_Click then takes its logout branch.
                if (!string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.SchoolCode))
                {
                    btnLogout.Text = "Hesap Çıkış";
                }

                // A stored connection string wins over the EnabledDatabase value set above.
                // SqlConnectionStringBuilder parses it to refill the server, user and password
                // boxes.
                if (!string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.ConnectionString))
                {
                    chEnableDatabase.Checked = true;
                    txtServerIp.Text = new SqlConnectionStringBuilder(GlobalSetting.AppSettings.ConnectionString).DataSource;
                    txtUser.Text = new SqlConnectionStringBuilder(GlobalSetting.AppSettings.ConnectionString).UserID;
                    txtPass.Text = new SqlConnectionStringBuilder(GlobalSetting.AppSettings.ConnectionString).Password;
                }
                else
                {
                    chEnableDatabase.Checked = false;
                }
            }
            else
            {
                // Gives the handlers a settings object to write into when nothing was loaded.
                GlobalSetting.AppSettings = new SettingVariables();
            }
            // Copies the registry state into chAutoStartWindows. Its handler then finds the Run
            // value already matching and writes nothing.
            AutoStartAppCheck();
            // From here on, the guarded handlers save user edits.
            loadPageSetting = true;

            UpdateKalanSure();

        }
        /// <summary>
        /// Opens or creates the current user's Run key. When checked, it adds a value holding the
        /// quoted path of Updater.exe in the app folder. When unchecked, it removes that value.
        /// Each write happens only when needed, so toggling repeatedly leaves just one entry or
        /// none.
        /// </summary>
        private void chAutoStartWindows_CheckedChanged(object sender, EventArgs e)
        {

            using RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");
            if (chAutoStartWindows.Checked)
            {
                if (rk.GetValue("SolveRen Kiosk") == null)
                {
                    rk.SetValue("SolveRen Kiosk", "\"" + GlobalSetting.AppFolderPath_WithoutSeparator + "\\Updater.exe\"");
                }
            }
            else
            {
                if (rk.GetValue("SolveRen Kiosk") != null)
                {
                    rk.DeleteValue("SolveRen Kiosk");
                }
            }
        }

        /// <summary>
        /// Unchecking clears both the stored camera id and the combo text. Checking only re-enables
        /// the combo; the camera itself is stored later by cmWebcamList_SelectedIndexChanged.
        /// </summary>
        private void chCaptureWebcam_CheckedChanged(object sender, EventArgs e)
        {
            GlobalSetting.AppSettings.CaptureParentWebCam = chCaptureWebcam.Checked;
            if (chCaptureWebcam.Checked == false)
            {
                cmWebcamList.Enabled = false;
                GlobalSetting.AppSettings.CaptureParentWebCamId = "";
                cmWebcamList.Text = "";
            }
            else
            {
                cmWebcamList.Enabled = true;
            }
            GlobalSetting.SaveSettings();
        }

        private void chPlaySound_CheckedChanged(object sender, EventArgs e)
        {
            GlobalSetting.AppSettings.PlaySound = chPlaySound.Checked;
            GlobalSetting.SaveSettings();
        }

        private void chTopmostApp_CheckedChanged(object sender, EventArgs e)
        {
            GlobalSetting.AppSettings.IsTopmostAppDisable = chTopmostApp.Checked;
            GlobalSetting.SaveSettings();
        }

        private void chEnableDatabase_CheckedChanged(object sender, EventArgs e)
        {
          
        }

        /// <summary>
        /// After the user confirms, this starts Updater.exe. This handler does not end the current
        /// process itself.
        /// </summary>
        private void btnRestartApp_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Uygulama yeniden başlatılacak. Devam etmek istiyor musunuz?", "Uyarı", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            StartAppUpdaterExe();
        }

        /// <summary>
        /// Acts as login or logout, depending on whether a school code is stored. On login, the
        /// modal Login dialog runs, and the token left behind decides whether the SQLite database
        /// is created and a full sync is started.
        /// </summary>
        private async void btnLogout_Click(object sender, EventArgs e)
        {

            if (string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.SchoolCode))
            {

                new Login().ShowDialog();
                if (string.IsNullOrWhiteSpace(GlobalSetting.AppSettings?.Client?.Token))
                {
                    btnDataSyncAll.Enabled = false;
                }
                else
                {
                    // The database is created first, then the button is enabled before
                    // PerformClick. PerformClick raises Click only on an enabled button.
                    // A database that could not be created is not enabled and not synced.
                    if (!await CreateDatabaseAndRunScripts_Sqlite())
                        return;
                    GlobalSetting.AppSettings.EnabledDatabase = true;
                    btnDataSyncAll.Enabled = true;
                    btnDataSyncAll.PerformClick();
                }
            }
            else
            {
                if (MessageBox.Show("Hesaptan çıkış yapılsın mı ?", "Uyarı", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                // Logout replaces every setting, including the connection string and devices, with
                // a blank object, saves it and restarts the application.
                GlobalSetting.AppSettings = new SettingVariables();
                GlobalSetting.SaveSettings();
                System.Windows.Forms.Application.Restart();
            }

        }

        /// <summary>
        /// Gets the creation script from clientService and hands it to
        /// KioskRepositorySqlite.CreateDatabase. A failed response, an empty script or any
        /// exception shows a message and returns false. On success it sets EnabledDatabase in
        /// memory only; SaveSettings is not called here.
        /// </summary>
        private async Task<bool> CreateDatabaseAndRunScripts_Sqlite()
        {
            try
            {


                string sqlScript = "";
                var response = await clientService.GetCreateDbSqlFile_Local();
                if (response.Success == true)
                {
                    // The payload's string form is used directly as the script text.
                    sqlScript = response.Payload.ToString();
                }
                else
                {
                    MessageBox.Show("Veritabanı oluşturma scripti alınamadı: " + response.Message);

                    return false;
                }

                if (string.IsNullOrWhiteSpace(sqlScript))
                {
                    MessageBox.Show("Veritabanı oluşturma scripti bulunamadı");
                    return false;
                }


                var repo = new KioskRepositorySqlite();
                repo.CreateDatabase(sqlScript);

                GlobalSetting.AppSettings.EnabledDatabase = true;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Veritabanı oluşturma veya script çalıştırma hatası: " + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Disables the button and shows SyncForm without blocking. When the form raises
        /// onProgresEnd, the grid is reloaded and the button re-enabled. The sync form closes three
        /// seconds later; Invoke is needed because the ContinueWith callback runs off the UI
        /// thread.
        /// </summary>
        private async void btnDataSyncAll_Click(object sender, EventArgs e)
        {

            btnDataSyncAll.Enabled = false;
            var dataSyncFrm = new SyncForm(true, true, false);
            dataSyncFrm.onProgresEnd += (s, ev) =>
            {
                RefreshReaderList();
                btnDataSyncAll.Enabled = true;
                Task.Delay(3000).ContinueWith(t => dataSyncFrm.Invoke(new Action(() => dataSyncFrm.Close())));
            };

            dataSyncFrm.Show();



        }

        /// <summary>
        /// First checks the server and credentials against master. It then opens the school
        /// database, or creates it when SQL Server reports error 4060 (the database cannot be
        /// opened), and only then stores the connection string and DbName. Any failure goes to the
        /// outer catch, which re-enables the button.
        /// </summary>
        private async void btnDatabaseSave_Click(object sender, EventArgs e)
        {
            string localconnString = "";
            SqlConnection conn = null;
            try
            {
                btnDatabaseSave.Enabled = false;
                var user = txtUser.Text.Trim();
                var pass = txtPass.Text.Trim();
                var ip = txtServerIp.Text.Trim();

                if (string.IsNullOrWhiteSpace(ip) ||
                 string.IsNullOrWhiteSpace(user) ||
                 string.IsNullOrWhiteSpace(pass))
                {
                    MessageBox.Show("Bilgileri giriniz!");
                    btnDatabaseSave.Enabled = true;
                    return;
                }



                // Opening master proves the server and login are valid before a database name is
                // chosen. Encryption is turned off in both connection strings.
                var masterConnectionString = new SqlConnectionStringBuilder { DataSource = ip, InitialCatalog = "master", UserID = user, Password = pass, Encrypt = false }.ConnectionString;


                conn = new SqlConnection(masterConnectionString);
                conn.Open();
                conn.Close();

                string dbName;
                // The database name is the school code plus "_local"; for example, a school code
                // of 1234 gives 1234_local.
                if (string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.SchoolCode))
                {

                    MessageBox.Show("Okul bilgisi eksik, önce giriş yapınız", "Bilgi");
                    new Login().ShowDialog();
                    // Login can be cancelled. The school code is checked again, and nothing is
                    // saved if it is still empty; the button can be used again.
                    if (string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.SchoolCode))
                    {
                        btnDatabaseSave.Enabled = true;
                        return;
                    }
                    else
                    {
                        dbName = GlobalSetting.AppSettings.SchoolCode + "_local";
                    }
                }
                else
                {
                    dbName = GlobalSetting.AppSettings.SchoolCode + "_local";
                }

                // Uses the same server and credentials as the master check; only the catalog
                // differs.
                localconnString = new SqlConnectionStringBuilder { DataSource = ip, InitialCatalog = dbName, UserID = user, Password = pass, Encrypt = false }.ConnectionString;


                conn = new SqlConnection(localconnString);
                try
                {
                    conn.Open(); // veritabanı varsa bağlan
                    conn.Close();
                }
                catch (SqlException ex) when (ex.Number == 4060)
                {
                    // veritabanı bulunamadı → script çalıştır
                    await CreateDatabaseAndRunScripts(masterConnectionString, dbName);

                    // bağlantıyı tekrar aç
                    conn = new SqlConnection(localconnString);
                    // CreateDatabaseAndRunScripts reports its own errors; a failed batch is thrown on
                    // to the outer catch, and a script it could not get leaves no database, so this
                    // second open fails. Either way nothing is saved.
                    conn.Open();
                    conn.Close();
                }

                // On success the button stays disabled with the success text, so saving again
                // requires reopening the form.
                btnDatabaseSave.Enabled = false;
                btnDatabaseSave.Text = "Başarılı";

                GlobalSetting.AppSettings.ConnectionString = localconnString;
                GlobalSetting.AppSettings.DbName = dbName;

                GlobalSetting.SaveSettings();
                LoadReaders();

            }
            catch (Exception ex)
            {
                btnDatabaseSave.Enabled = true;
                // localconnString is still empty if the failure came before it was built, for
                // example at the master check.
                MessageBox.Show("Bağlantı Hatası: " + localconnString + Environment.NewLine + ex.Message);
            }
            finally
            {
                // Closes whichever connection conn last pointed to.
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
        }

        private async Task CreateDatabaseAndRunScripts(string masterConnectionString, string dbName)
        {
            try
            {

                using var connection = new SqlConnection(masterConnectionString);
                connection.Open();


                var sqlScript = "";
                var response = await clientService.GetCreateDbSqlFile_Local();
                if (response.Success == true)
                {
                    sqlScript = response.Payload.ToString();
                }
                else
                {
                    MessageBox.Show("Veritabanı oluşturma scripti alınamadı: " + response.Message);

                    return;
                }

                if (string.IsNullOrWhiteSpace(sqlScript))
                {
                    MessageBox.Show("Veritabanı oluşturma scripti bulunamadı");
                    return;
                }

                // Script içindeki GO komutlarını ayırarak çalıştır (only a line that is GO alone)
                var batches = System.Text.RegularExpressions.Regex.Split(System.Text.RegularExpressions.Regex.Replace(sqlScript, "@DbName@", dbName.Replace("$", "$$"), System.Text.RegularExpressions.RegexOptions.IgnoreCase),
                    @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);

                // Batches run in order. The first one that throws stops the rest; the catch shows
                // a message and throws on, so the caller saves nothing.
                foreach (var batch in batches)
                {
                    // A trailing GO or two GO lines in a row produce empty pieces, which are
                    // skipped here.
                    var trimmed = batch.Trim();
                    if (!string.IsNullOrWhiteSpace(trimmed))
                    {
                        using var cmd = new SqlCommand(trimmed, connection);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Veritabanı oluşturma veya script çalıştırma hatası: " + ex.Message);
                throw;
            }

        }



        /// <summary>
        /// Fills the server box with this machine's first IPv4 address, or with an empty string if
        /// there is none.
        /// </summary>
        private void btnGetLocalIp_Click(object sender, EventArgs e)
        {
            txtServerIp.Text = GetCurrentLocalIp();
        }

        /// <summary>
        /// Starts Updater.exe from the app folder; this process keeps running.
        /// </summary>
        void StartAppUpdaterExe()
        {
            Process.Start(GlobalSetting.AppFolderPath_WithoutSeparator + @"\Updater.exe");
        }
        /// <summary>
        /// The checkbox reflects only whether the Run value exists, not the path it holds.
        /// </summary>
        void AutoStartAppCheck()
        {
            using RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");

            if (rk.GetValue("SolveRen Kiosk") != null)
            {
                chAutoStartWindows.Checked = true;
            }
            else
            {
                chAutoStartWindows.Checked = false;
            }
        }

        void LoadReaders()
        {

        }


        /// <summary>
        /// Can be called from any thread, because it re-invokes itself on the UI thread. Non-empty
        /// text is shown and hidden after four seconds; empty text hides the label at once. Each
        /// call cancels the previous timer. For example, "A" at t=0 and then "B" at t=3 leaves B
        /// visible until t=7.
        /// </summary>
        private void LabelGridInfoWrite(string text)
        {
            if (labelGridInfo.InvokeRequired)
            {
                labelGridInfo.Invoke(new Action(() => LabelGridInfoWrite(text)));
                return;
            }

            // Önceki task varsa iptal et
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;

            labelGridInfo.Visible = !string.IsNullOrWhiteSpace(text);
            labelGridInfo.Text = text;

            if (!string.IsNullOrWhiteSpace(text))
            {
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await Task.Delay(4000, token);
                        // A cancelled Task.Delay throws; the catch below swallows it, so an older
                        // timer never hides a newer message.
                        if (!token.IsCancellationRequested)
                        {
                            labelGridInfo.Invoke(new Action(() =>
                            {
                                labelGridInfo.Visible = false;
                                labelGridInfo.Text = string.Empty;
                            }));
                        }
                    }
                    catch (TaskCanceledException) { }
                }, token);
            }
        }


        string GetCurrentLocalIp()
        {
            // Resolves the machine's own host name and returns the first IPv4 address in the list
            // order, skipping IPv6 entries.
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            MessageBox.Show("No network adapters with an IPv4 address in the system!");

            return "";
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void btnAddReader_Click(object sender, EventArgs e)
        {
            // The card form opens modally with a null id, and the grid is reloaded after it
            // closes.
            var frm = new ReaderCardForm(null);
            
            frm.ShowDialog();
            RefreshReaderList();
        }

        /// <summary>
        /// Binds the Devices list through a new BindingSource, so the grid shows the list as it is
        /// now. When the list is empty, the previous binding stays in place. The grid is read-only;
        /// rows are edited through the double-click form.
        /// </summary>
        private async void RefreshReaderList()
        {
            if (GlobalSetting.AppSettings.Devices.Count > 0)
            {


                var source = new BindingSource() { DataSource = GlobalSetting.AppSettings.Devices };
                dataGridView1.DataSource = source;
                dataGridView1.ReadOnly = true;


            }
        }

        private async void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

            // Header cells have negative indexes, and empty cells are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            if (dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value is null)
                return;

            // The bound item is the ReaderDevice object from the Devices list itself. Because of
            // that, a GuidId assigned here is inside the settings that SaveSettings writes.
            var rowData = dataGridView1.Rows[e.RowIndex].DataBoundItem as ReaderDevice;
            // A device without an id gets a new Guid and timestamp and is sent to the server. The
            // card form below opens with that id whether or not the update succeeded.
            if (rowData.GuidId == null || rowData.GuidId == Guid.Empty)
            {
                rowData.GuidId = Guid.NewGuid();
                rowData.GuncellemeTarihi = DateTime.Now;
                var response = await clientService.UpdateReaderDevice(rowData);
                if (response.Success)
                {
                    GlobalSetting.SaveSettings();
                    LoadReaders();
                }
                else
                {
                    MessageBox.Show(response.Message);
                }
            }

            var frm = new ReaderCardForm(rowData.GuidId);
            frm.ShowDialog();
            RefreshReaderList();

        }

        private void dataGridView1_Paint(object sender, PaintEventArgs e)
        {

        }





        private void chPasswordEntryActive_CheckedChanged(object sender, EventArgs e)
        {
            GlobalSetting.AppSettings.PasswordEntryActive = chPasswordEntryActive.Checked;
            GlobalSetting.SaveSettings();
        }

        /// <summary>
        /// Enumerates the cameras again on each click, so newly attached devices appear.
        /// </summary>
        private void cmWebcamList_MouseUp(object sender, MouseEventArgs e)
        {
            LoadWebCamList();
        }
        /// <summary>
        /// Lists DirectShow video input devices as "Name~Moniker". If none are found, it returns
        /// and the old items stay. A single device is selected automatically. A stored id is
        /// matched by Contains against the combined text; when nothing matches, the Text is set to
        /// null.
        /// </summary>
        void LoadWebCamList()
        {
            videoDevices = new AForge.Video.DirectShow.FilterInfoCollection(AForge.Video.DirectShow.FilterCategory.VideoInputDevice);
            if (videoDevices.Count == 0)
                return;

            cmWebcamList.Items.Clear();
            foreach (AForge.Video.DirectShow.FilterInfo item in videoDevices)
            {
                cmWebcamList.Items.Add(item.Name + "~" + item.MonikerString);
            }
            if (cmWebcamList.Items.Count == 1)
                cmWebcamList.Text = cmWebcamList.Items[0].ToString();

            if (!string.IsNullOrEmpty(GlobalSetting.AppSettings.CaptureParentWebCamId))
            {
                string? eslesenOge = cmWebcamList.Items
                                            .Cast<string>()
                                            .Where(t => t.Contains(GlobalSetting.AppSettings.CaptureParentWebCamId))
                                            .FirstOrDefault();
                cmWebcamList.Text = eslesenOge;
            }
        }

        private void cmWebcamList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmWebcamList.Items.Count > 0)
            {
                // The part after '~' is the moniker, which is stored as the camera id; for
                // example, "Cam~X" stores "X".
                GlobalSetting.AppSettings.CaptureParentWebCamId = cmWebcamList.Text.Split('~')[1].ToString();
                GlobalSetting.SaveSettings();
            }

        }

        /// <summary>
        /// Along with the flag, it also stores the current IP text, so turning the mode on saves
        /// the address already shown.
        /// </summary>
        private void chSignalServerLocal_CheckedChanged(object sender, EventArgs e)
        {
            if (!loadPageSetting) return;

            GlobalSetting.AppSettings.ModuleIsSignalServer = chSignalServerLocal.Checked;
            txtLocalServerKioskIpAdres.Visible = GlobalSetting.AppSettings.ModuleIsSignalServer;
            GlobalSetting.AppSettings.SocketLocalKioskUrl = txtLocalServerKioskIpAdres.Text.Trim();
            GlobalSetting.SaveSettings();
        }

        private void SettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }



        private void txtLocalServerKioskIpAdres_DoubleClick(object sender, EventArgs e)
        {
            // Setting Text raises TextChanged, which saves the address.
            string ip = GetCurrentLocalIp();
            txtLocalServerKioskIpAdres.Text = ip;

        }

        private void txtLocalServerKioskIpAdres_TextChanged(object sender, EventArgs e)
        {
            if (!loadPageSetting) return;

            // The text is trimmed and doubled backslashes become single; for example, a\\b becomes
            // a\b.
            var TextMod = txtLocalServerKioskIpAdres.Text.Trim().Replace(@"\\", @"\");
            GlobalSetting.AppSettings.SocketLocalKioskUrl = TextMod;

            GlobalSetting.AppSettings.SocketLocalKioskUrl = TextMod ?? "";
            GlobalSetting.SaveSettings();
        }

        /// <summary>
        /// Enabling shutdown enables the time box and recomputes the countdown; disabling clears
        /// the countdown label.
        /// </summary>
        private void chBilgisayariKapat_CheckedChanged(object sender, EventArgs e)
        {
            if (!loadPageSetting) return;
            GlobalSetting.AppSettings.BilgisayariKapatAktif = chBilgisayariKapat.Checked;
            txtBilgisayariKapatSaat.Enabled = chBilgisayariKapat.Checked;
            GlobalSetting.SaveSettings();
            UpdateKalanSure();
        }

        /// <summary>
        /// Text that contains '_' is treated as still being typed and only clears the countdown.
        /// Complete text such as 19:30 is parsed with TimeSpan.TryParse and, if valid, saved. Text
        /// that fails to parse, such as 25:00, only turns the box red.
        /// </summary>
        private void txtBilgisayariKapatSaat_TextChanged(object sender, EventArgs e)
        {
            if (!loadPageSetting) return;

            string clearText = txtBilgisayariKapatSaat.Text.Trim();

            if (!string.IsNullOrWhiteSpace(clearText) && !clearText.Contains("_"))
            {
                if (TimeSpan.TryParse(clearText, out TimeSpan result))
                {
                    GlobalSetting.AppSettings.BilgisayariKapatSaat = clearText;
                    GlobalSetting.SaveSettings();
                    txtBilgisayariKapatSaat.BackColor = Color.White; // geçerli
                    UpdateKalanSure();
                }
                else
                {
                    txtBilgisayariKapatSaat.BackColor = Color.LightCoral; // hatalı format
                }
            }
            else if (clearText.Contains("_"))
            {
                // kullanıcı hala yazıyor → henüz uyarı göstermeyelim
                txtBilgisayariKapatSaat.BackColor = Color.White;
                lblKalanSure.Text = ""; // önceki uyarıyı temizle
            }
        }

        /// <summary>
        /// Computes the time left until the stored time of day; a time that is not later than now
        /// wraps to tomorrow. For example, at 20:00 with a target of 19:30, 24:00 - 20:00 + 19:30
        /// gives 23:30, shown as 23 hours and 30 minutes. A target equal to now gives 24 hours.
        /// Seconds are dropped. The label changes only when this runs (on load, toggle or edit),
        /// not on a timer.
        /// </summary>
        private void UpdateKalanSure()
        {
            if (!chBilgisayariKapat.Checked || string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.BilgisayariKapatSaat))
            {
                lblKalanSure.Text = "";
                return;
            }

            try
            {
                // Parse throws on stored text that is not a valid time, and the catch shows the
                // format message instead.
                TimeSpan hedefSaat = TimeSpan.Parse(GlobalSetting.AppSettings.BilgisayariKapatSaat);
                TimeSpan suAnkiSaat = DateTime.Now.TimeOfDay;

                TimeSpan fark;
                if (hedefSaat > suAnkiSaat)
                {
                    fark = hedefSaat - suAnkiSaat;
                }
                else
                {
                    fark = TimeSpan.FromDays(1) - suAnkiSaat + hedefSaat;
                }

                int saat = (int)fark.TotalHours;
                int dakika = fark.Minutes;

                lblKalanSure.Text = $"Kalan süre: {saat} saat {dakika} dakika";
            }
            catch (Exception)
            {
                lblKalanSure.Text = "Geçersiz saat formatı";
            }
        }

    }
}
