using Business.Models;
using KioskWinAppV2.Core;
using KioskWinAppV2.Services.DeviceService.Abstract;
using Microsoft.AspNetCore.SignalR.Client;
using NAudio.Wave;
using Newtonsoft.Json;
using Serilog;
using System.Diagnostics;

namespace KioskWinAppV2.Views
{
    /// <summary>
    /// The main window's hub connections, door, sound and capture calls, timers and menus.
    /// </summary>
    public partial class HomeKioskForm
    {
        /// <summary>
        /// Indexes into imageList1 for the status icons and the classroom list: ok, retrying and
        /// warning.
        /// </summary>
        private const int ImageOk = 1, ImageRetry = 2, ImageWarning = 3;

        /// <summary>
        /// Runs the action on the UI thread, once the window has its handle.
        /// </summary>
        private void OnUi(Action action)
        {
            if (IsDisposed)
                return;
            if (!IsHandleCreated)
            {
                // BeginInvoke needs a window handle, so before the handle exists the action is
                // queued to run when it is created. After the form is disposed, the action is
                // dropped.
                HandleCreated += (s, e) => BeginInvoke(action);
                return;
            }
            BeginInvoke(action);
        }

        /// <summary>
        /// The server hub: SocketUrl/prosocket, the kiosk described by the ClientModel json in
        /// the query and its token, with the handlers the server calls.
        /// </summary>
        private void InitSignalRByServer()
        {
            // The ClientModel goes as escaped json in the query string. The token is read on each
            // connect, so a renewed token is used on reconnect.
            var url = GlobalSetting.SocketUrl + "/prosocket?client=" + Uri.EscapeDataString(JsonConvert.SerializeObject(_clientModel));
            connectionServer = new HubConnectionBuilder()
                .WithUrl(url, options => options.AccessTokenProvider = () => Task.FromResult(GlobalSetting.AppSettings.Client?.Token))
                .WithAutomaticReconnect()
                .Build();
            connectionServer.Closed += error => UpdateConnectionStatus();
            connectionServer.Reconnecting += error => UpdateConnectionStatus();
            connectionServer.Reconnected += connectionId => UpdateConnectionStatus();

            connectionServer.On<string>("receiveOnlineListClassroom", UpdateClientList);
            connectionServer.On<string>("receiveClient", async data =>
            {
                await UpdateClientList(data);
                // The list refresh is queued to the UI thread ahead of this, so the height is set
                // after it.
                OnUi(() => listViewSinifListesi.Height = (int)NumHeight.Value);
            });
            connectionServer.On<string>("settings", data =>
            {
                Log.Information("Hub settings: {Data}", data);
                DisplayMessageText("Ayarlar: " + data);
            });
            connectionServer.On<int>("openDoor", readerId =>
            {
                // Readers are matched on Id. An unknown or disconnected reader is only logged.
                var service = _readerServices.FirstOrDefault(t => t.reader.Id == readerId);
                Log.Information("Hub openDoor {ReaderId}: {Found} {Connected}", readerId, service != null, service?.IsConnected);
                if (service != null && service.IsConnected)
                {
                    OpenDoor(service);
                    DisplayMessageText(service.reader.CihazTanimi + " kapısı açıldı");
                }
            });
            connectionServer.On<bool>("restartApp", restart =>
            {
                Log.Information("Hub restartApp {Restart}", restart);
                if (restart)
                    OnUi(() =>
                    {
                        // Set before Restart so that FormClosing does not cancel the close and ask
                        // again.
                        applicationExit = true;
                        Application.Restart();
                    });
            });
        }

        private async Task ConnectWithRetry(int attempts)
        {
            // Every attempt but the last is caught and retried. The last one's exception reaches
            // the caller. The waits grow as 2000 × attempt ms: with attempts = 3 that is 2 s, then
            // 4 s, then the third failure is thrown. With attempts ≤ 1 the first failure is
            // thrown.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    OnUi(() => lblConnectionSignalRBilgi.Text = $"Sunucuya bağlanılıyor ({attempt}/{attempts})..");
                    await connectionServer.StartAsync();
                    return;
                }
                catch (Exception ex) when (attempt < attempts)
                {
                    Log.Warning("ConnectWithRetry {Attempt}: {Message}", attempt, ex.Message);
                    await Task.Delay(2000 * attempt);
                }
            }
        }

        private async Task DisconnectAndReinitialize()
        {
            try
            {
                // Disposing the old connection can fail. The failure is only logged, so a new
                // connection is always built.
                await connectionServer.DisposeAsync();
            }
            catch (Exception ex)
            {
                Log.Warning("DisconnectAndReinitialize: {Message}", ex.Message);
            }
            // Builds a new connection with the handlers registered again. It is not started here;
            // the caller starts it.
            InitSignalRByServer();
        }

        private Task UpdateConnectionStatus()
        {
            // A connection not built yet counts as Disconnected.
            var state = connectionServer?.State ?? HubConnectionState.Disconnected;
            OnUi(() =>
            {
                // Connected shows ok, Disconnected shows warning, and Connecting or Reconnecting
                // shows retry.
                picConnectionStatus.Image = imageList1.Images[state == HubConnectionState.Connected ? ImageOk : state == HubConnectionState.Disconnected ? ImageWarning : ImageRetry];
                lblConnectionSignalRBilgi.Text = state == HubConnectionState.Connected ? "Sunucu bağlantısı sağlandı"
                    : state == HubConnectionState.Disconnected ? "Sunucu bağlantısı yok" : "Sunucuya bağlanılıyor..";
            });
            return Task.CompletedTask;
        }

        private Task UpdateUIForError(string message)
        {
            OnUi(() =>
            {
                picConnectionStatus.Image = imageList1.Images[ImageWarning];
                lblConnectionSignalRBilgi.Text = message;
            });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Health check of the server hub: a hub that is down is connected again; one that fails
        /// or does not answer CheckConnectionSignalState three times is built anew.
        /// </summary>
        private async Task CheckConnectionSignalState()
        {
            // timer1_Tick is async void, so a tick can come while an earlier check still awaits.
            // The flag is checked and set on the UI thread before the first await, which keeps
            // checks from overlapping.
            if (checkingConnectionSignalState || connectionServer == null)
                return;
            checkingConnectionSignalState = true;
            try
            {
                // A connection that is down is started again. The finally block still runs the
                // failure count below.
                if (connectionServer.State == HubConnectionState.Disconnected)
                {
                    await ConnectSignalrServerasync();
                    return;
                }
                // No ping is sent while Connecting or Reconnecting.
                if (connectionServer.State != HubConnectionState.Connected)
                    return;
                var check = connectionServer.InvokeAsync<bool>("CheckConnectionSignalState");
                // The call waits at most 10 s. A timeout counts against the connection, but the
                // call itself is not cancelled. An answer of true clears both counts; false counts
                // as an error.
                if (await Task.WhenAny(check, Task.Delay(10000)) != check)
                    timeoutCheckConnectionSignalStateCount++;
                else if (await check)
                    errorCheckConnectionSignalStateCount = timeoutCheckConnectionSignalStateCount = 0;
                else
                    errorCheckConnectionSignalStateCount++;
            }
            catch (Exception ex)
            {
                errorCheckConnectionSignalStateCount++;
                Log.Warning("CheckConnectionSignalState: {Message}", ex.Message);
            }
            finally
            {
                // Timeouts and errors add up. For example, 2 timeouts and 1 error reach 3 and the
                // hub is rebuilt. The counts are cleared before the rebuild.
                if (errorCheckConnectionSignalStateCount + timeoutCheckConnectionSignalStateCount >= 3)
                {
                    errorCheckConnectionSignalStateCount = timeoutCheckConnectionSignalStateCount = 0;
                    await DisconnectAndReinitialize();
                    await ConnectSignalrServerasync();
                }
                checkingConnectionSignalState = false;
            }
        }

        /// <summary>
        /// The local kiosk hub at SocketLocalKioskUrl, created once.
        /// </summary>
        private void InitSignalRonKiosk()
        {
            // Built only once, and only when a local kiosk url is set.
            if (GlobalSetting.connectionKiosk != null || string.IsNullOrWhiteSpace(GlobalSetting.AppSettings.SocketLocalKioskUrl))
                return;
            GlobalSetting.connectionKiosk = new HubConnectionBuilder()
                .WithUrl(GlobalSetting.AppSettings.SocketLocalKioskUrl)
                .WithAutomaticReconnect()
                .Build();
            // 0 shows the warning icon and 1 the ok icon.
            GlobalSetting.connectionKiosk.Closed += error => { UpdatepicConnectionStatusLocalServer(0); return Task.CompletedTask; };
            GlobalSetting.connectionKiosk.Reconnected += id => { UpdatepicConnectionStatusLocalServer(1); return Task.CompletedTask; };
        }

        private void UpdatepicConnectionStatusLocalServer(int state)
        {
            OnUi(() => picConnectionStatusLocalServer.Image = imageList1.Images[state == 1 ? ImageOk : ImageWarning]);
        }

        /// <summary>
        /// Lists the classroom clients (from the local database or the server), those in the
        /// online list (json of {SchoolCode, ClientId, Username}) marked online.
        /// </summary>
        private async Task UpdateClientList(string onlineList)
        {
            try
            {
                var clients = GlobalSetting.AppSettings.EnabledDatabase
                    ? JsonConvert.DeserializeObject<List<Client>>(clientManager.LocalClassroomList())
                    : (await clientManager.GetClientList())?.ToList();
                if (clients == null)
                    return;
                // A blank online list marks every client offline. Clients are matched on UserName.
                var online = string.IsNullOrWhiteSpace(onlineList) ? new List<Client>() : JsonConvert.DeserializeObject<List<Client>>(onlineList);
                OnUi(() =>
                {
                    listViewSinifListesi.Items.Clear();
                    // Only classroom-type clients are listed. Tag keeps the UserName.
                    foreach (var client in clients.Where(t => t.ClientType == ConstStatickVariable.ClientTypeSinif))
                        listViewSinifListesi.Items.Add(new ListViewItem(client.DisplayName, online.Any(o => o.UserName == client.UserName) ? ImageOk : ImageWarning) { Tag = client.UserName });
                });
            }
            catch (Exception ex)
            {
                Log.Error("UpdateClientList: {Message}", ex.Message);
            }
        }

        /// <summary>
        /// The reader beeps once for an accepted card and twice for a refused one; the password
        /// path has no reader.
        /// </summary>
        private void CardReaderSound(IReaderConnectionService device, int kind)
        {
            // A null device, as on the password path, plays nothing.
            device?.PlaySound((byte)kind);
        }

        /// <summary>
        /// Pulses the door relay for RoleTimeMs when the reader opens the door (KapiAcmaAktif).
        /// </summary>
        private void OpenDoor(IReaderConnectionService device)
        {
            var reader = device.reader;
            if (!reader.KapiAcmaAktif)
                return;
            // A RoleTimeMs of zero or less falls back to 150 ms.
            var ms = reader.RoleTimeMs > 0 ? reader.RoleTimeMs : 150;
            if (reader.OpenDoorAsync)
                _ = device.DoorOpenAndCloseAsync(ms);
            else
                device.DoorOpenAndClose(ms);
        }

        /// <summary>
        /// Plays the name sound in the background; without a sound device it only logs.
        /// </summary>
        private void PlaySound(string soundFilePath, string displayName)
        {
            // Runs off the UI thread. The 100 ms poll keeps the reader and output alive until
            // playback ends, and only then are they disposed.
            _ = Task.Run(() =>
            {
                try
                {
                    using (var reader = new AudioFileReader(soundFilePath))
                    using (var output = new WaveOutEvent())
                    {
                        output.Init(reader);
                        output.Play();
                        while (output.PlaybackState == PlaybackState.Playing)
                            Thread.Sleep(100);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warning("PlaySound {Name} {Path}: {Message}", displayName, soundFilePath, ex.Message);
                }
            });
        }

        /// <summary>
        /// With no local database the photo goes straight to the server: captured under the
        /// movement's guid and queued for upload; its path goes with the card.
        /// </summary>
        private Task<string> SaveCapture_NoLocalDatabase(string guid) => SaveCapture(guid);

        private void PicBoxWaitLogo_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!designActive)
                return;
            // Each notch scales by 10%, e.g. 200 becomes 220, and 220 / 1.1 gives 200 again.
            // Growth stops at 15 times the form's size.
            if (e.Delta > 0 && picBoxWaitLogo.Width < 15 * Width && picBoxWaitLogo.Height < 15 * Height)
                picBoxWaitLogo.Size = new Size((int)(picBoxWaitLogo.Width * 1.1), (int)(picBoxWaitLogo.Height * 1.1));
            else if (e.Delta < 0)
                picBoxWaitLogo.Size = new Size((int)(picBoxWaitLogo.Width / 1.1), (int)(picBoxWaitLogo.Height / 1.1));
            // Stored in Size.ToString form.
            GlobalSetting.AppSettings.WaitLogoSize = picBoxWaitLogo.Size.ToString();
            GlobalSetting.SaveSettings();
        }

        private void LblBodyCommand_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!designActive)
                return;
            // One point per notch, never below 6.
            var size = Math.Max(6f, lblBodyCommand.Font.Size + Math.Sign(e.Delta));
            lblBodyCommand.Font = new Font(lblBodyCommand.Font.FontFamily, size, lblBodyCommand.Font.Style);
            GlobalSetting.AppSettings.WaitCommandFontSize = size.ToString();
            GlobalSetting.SaveSettings();
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter || string.IsNullOrWhiteSpace(txtPassword.Text))
                return;
            // Keeps the Enter key from reaching the textbox.
            e.SuppressKeyPress = true;
            // The password path has no reader, so no reader sound is played.
            TryStartCardProcess(txtPassword.Text, null, "Şifre");
            txtPassword.Clear();
        }

        private void txtKartOkutTest_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter || string.IsNullOrWhiteSpace(txtKartOkutTest.Text))
                return;
            e.SuppressKeyPress = true;
            TryStartCardProcess(txtKartOkutTest.Text);
            txtKartOkutTest.Clear();
        }

        private void NumHeight_ValueChanged(object sender, EventArgs e)
        {
            listViewSinifListesi.Height = (int)NumHeight.Value;
            // Saves only when the height has changed.
            if (GlobalSetting.AppSettings.OnlineListHeight == listViewSinifListesi.Height)
                return;
            GlobalSetting.AppSettings.OnlineListHeight = listViewSinifListesi.Height;
            GlobalSetting.SaveSettings();
        }

        private void tmrHour_Tick(object sender, EventArgs e)
        {
            lblDateDisplay.Text = DateTime.Now.ToString(DateFormat);
            var up = DateTime.Now - appStartTime;
            // For example, 1 day and 2 hours shows as "1 gün 02:00:00".
            lblAppRunnigTime.Text = $"{(int)up.TotalDays} gün {up:hh\\:mm\\:ss}";
            // default means no sync has ended yet.
            if (lastSyncTime != default)
                lblLastSyncTime.Text = $"{lastSyncTime.ToString(DateFormat)} (sonraki {Math.Max(0, (int)(nextSyncTime - DateTime.Now).TotalSeconds)} sn)";
        }

        /// <summary>
        /// The periodic data sync: SyncForm runs hidden, unless a sync is already running.
        /// </summary>
        private void tmrDataSync_Tick(object sender, EventArgs e)
        {
            if (GlobalSetting.IsRunnigSync)
                return;
            var sync = new SyncForm(false, false, true);
            sync.onProgresEnd += (s, ev) => OnUi(() =>
            {
                lastSyncTime = DateTime.Now;
                // The countdown shown each second is based on this.
                nextSyncTime = lastSyncTime.AddMilliseconds(tmrDataSync.Interval);
                sync.Dispose();
            });
        }

        private async void timer1_Tick(object sender, EventArgs e)
        {
            // The shutdown check runs before the await, so a slow hub check never delays it.
            CheckShutdown();
            await CheckConnectionSignalState();
        }

        /// <summary>
        /// Shuts the computer down a minute after BilgisayariKapatSaat, when that is on.
        /// </summary>
        private void CheckShutdown()
        {
            if (!GlobalSetting.AppSettings.BilgisayariKapatAktif || _shutdownRequested
                || !TimeSpan.TryParse(GlobalSetting.AppSettings.BilgisayariKapatSaat, out var at))
                return;
            var now = DateTime.Now.TimeOfDay;
            // Counting runs only within 5 minutes from the set time. Outside that window the
            // counter does not grow.
            if (now < at || now > at.Add(TimeSpan.FromMinutes(5)))
                return;
            // Adds the timer interval in whole seconds. With a 1000 ms interval, 60 ticks reach
            // the limit.
            kapanmaIcinGecenSure += timer1.Interval / 1000;
            DisplayMessageText($"Bilgisayar {Math.Max(0, 60 - kapanmaIcinGecenSure)} sn sonra kapanacak");
            if (kapanmaIcinGecenSure < 60)
                return;
            // Set before Close so that FormClosing lets the window close.
            _shutdownRequested = true;
            Log.Information("Bilgisayar kapatılıyor ({At})", at);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start("shutdown", "/s /t 0");
            Close();
        }

        private void gizleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void gosterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Show();
            Activate();
        }

        private void ayarlarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowSettingForm();
        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {
            ApplicationExit();
        }

        /// <summary>
        /// Only leaving through the menu (or a shutdown) closes the kiosk.
        /// </summary>
        private void HomeKioskForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes that the user did not start, such as a Windows shutdown, pass straight
            // through.
            if (_shutdownRequested || applicationExit || e.CloseReason != CloseReason.UserClosing)
                return;
            // A close by the user is held and goes through the confirmation instead.
            e.Cancel = true;
            ApplicationExit();
        }

        /// <summary>
        /// After confirmation: closes the hub connections and the readers, then ends the process.
        /// </summary>
        private async void ApplicationExit()
        {
            if (MessageBox.Show("Kiosk uygulamasından çıkmak istediğinize emin misiniz ?", "Onay Penceresi", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            applicationExit = true;
            DisplayMessageText("Uygulamadan çıkış yapılıyor. Bağlantılar kapatılıyor. Lütfen bekleyiniz..");
            Log.Information("Program kapatıldı (kullanıcı)");
            try
            {
                // Goes over a copy of the reader list.
                foreach (var service in _readerServices.ToList())
                    service.Disconnect();
                await connectionServer.StopAsync();
            }
            catch (Exception ex)
            {
                Log.Error("ApplicationExit: {Message}", ex.Message);
            }
            finally
            {
                // Runs even when stopping fails, so the process always ends after confirmation.
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
