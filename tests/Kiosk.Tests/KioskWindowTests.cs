using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Business.Models;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using KioskWinAppV2.Models;
using KioskWinAppV2.Services;
using KioskWinAppV2.Services.DeviceService;
using KioskWinAppV2.Views;
using Newtonsoft.Json;
using Xunit;

namespace Kiosk.Tests
{
    /// <summary>
    /// The main window as the program starts it (settings file, hub, reader), under Xvfb, against
    /// the stand-in server and a reader played by the test.
    /// </summary>
    [Collection("server")]
    public class KioskWindowTests : IDisposable
    {
        private readonly KioskServerFixture _server;
        /// <summary>
        /// Port 0 lets the system pick a free port; the reader device below takes it from
        /// LocalEndpoint, so the listener must be started before the settings are built.
        /// </summary>
        private readonly TcpListener _readerPeer = new TcpListener(IPAddress.Loopback, 0);
        private readonly NetworkStream _reader;
        private HomeKioskForm _form;

        public KioskWindowTests(KioskServerFixture server)
        {
            _server = server;
            // Each test starts from a freshly reset server, because the window logs in, connects
            // and loads data as soon as it is shown.
            _server.Reset();
            _readerPeer.Start();
            var login = new ClientApiService().Login("kiosk", "1234").Result;
            var client = JsonConvert.DeserializeObject<Client>(login.Payload.ToString());
            GlobalSetting.AppSettings = new SettingVariables
            {
                EndPointUrl = _server.BaseUrl + "/api/", SocketUrl = _server.BaseUrl, Client = client, SchoolCode = client.SchoolCode,
                PasswordEntryActive = true, CaptureParentWebCam = true, CaptureParentWebCamId = AForge.Video.DirectShow.FilterInfoCollection.StandInMoniker,
                Devices = new List<ReaderDevice>
                {
                    new ReaderDevice
                    {
                        Id = 1, GuidId = Guid.NewGuid(), CihazTanimi = "Test Kapı", BaglantiSekli = ReaderBaseService.NetworkConnection,
                        BaglantiIp = "127.0.0.1", BaglantiIpPort = ((IPEndPoint)_readerPeer.LocalEndpoint).Port, Aktif = true,
                        KapiAcmaAktif = true, RoleTimeMs = 300, BipActive = true, OkuyucuUzerindeRoleSuresiniBeklet = true,
                    },
                },
            };
            // Written before the window is created, since the window starts from the settings
            // file.
            GlobalSetting.SaveSettings();

            var shown = new ManualResetEventSlim();
            // The form is created and shown on the UI thread; the constructor waits for Shown
            // before touching the reader.
            Ui.Thread.Invoke(new Action(() =>
            {
                _form = new HomeKioskForm();
                _form.Shown += (s, e) => shown.Set();
                _form.Show();
            }));
            Assert.True(shown.Wait(30000));
            // The listener was started earlier, so the window's connection waits in the backlog
            // even if it arrives before this accept.
            var accept = _readerPeer.AcceptTcpClientAsync();
            Assert.True(accept.Wait(10000));
            _reader = accept.Result.GetStream();
            // The timeout turns a command the window never writes into an IOException instead of a
            // hung test.
            _reader.ReadTimeout = 5000;
        }

        public void Dispose()
        {
            // Set first, before the readers are disconnected and the hub is disposed.
            Set("applicationExit", true);
            // Iterates a copy, so the list may change while the readers disconnect.
            foreach (var service in Get<List<ReaderBaseService>>("_readerServices").ToList())
                service.Disconnect();
            // The camera field may be null when no capture was started.
            Get<AForge.Video.DirectShow.VideoCaptureDevice>("videoSource")?.SignalToStop();
            Get<Microsoft.AspNetCore.SignalR.Client.HubConnection>("connectionServer").DisposeAsync().AsTask().Wait(5000);
            _form.Invoke(new Action(_form.Close));
            _readerPeer.Stop();
            // Removes the saved settings so the next test's window does not start from them.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json"));
        }

        /// <summary>
        /// Reads a private field by name; if a field is renamed, GetField returns null and the test
        /// fails with a NullReferenceException.
        /// </summary>
        private T Get<T>(string field) => (T)typeof(HomeKioskForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);

        private void Set(string field, object value) => typeof(HomeKioskForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_form, value);

        /// <summary>
        /// Controls are read on the UI thread through Invoke.
        /// </summary>
        private T OnUi<T>(Func<T> read) => (T)_form.Invoke(read);

        private string Text(string control) => OnUi(() => Get<Control>(control).Text);

        /// <summary>
        /// Types into a box of the window and presses Enter, through the box's own KeyDown handler.
        /// </summary>
        private void TypeAndEnter(string box, string text) => _form.Invoke(new Action(() =>
        {
            Get<TextBox>(box).Text = text;
            // Calls the handler named box + "_KeyDown", so each box passed here must have a
            // handler by that name.
            typeof(HomeKioskForm).GetMethod(box + "_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(_form, new object[] { Get<TextBox>(box), new KeyEventArgs(Keys.Enter) });
        }));

        private void SendCard(string number)
        {
            // The card number is sent as one 16-byte chunk, zero-padded. A number longer than 16
            // ASCII characters makes CopyTo throw.
            var chunk = new byte[16];
            Encoding.ASCII.GetBytes(number).CopyTo(chunk, 0);
            _reader.Write(chunk, 0, chunk.Length);
        }

        private byte[] ReadCommand(int length)
        {
            var buffer = new byte[length];
            // Read may return fewer bytes than asked, so it loops until the whole command is in.
            for (int got = 0; got < length;)
                got += _reader.Read(buffer, got, length - got);
            return buffer;
        }

        [Fact]
        public void The_window_connects_to_the_hub_and_the_reader_and_lists_the_classrooms()
        {
            Assert.True(Ui.WaitFor(() => Text("lblConnectionSignalRBilgi") == "Sunucu bağlantısı sağlandı"));
            Assert.True(Ui.WaitFor(() => OnUi(() => Get<ListView>("listViewSinifListesi").Items.Cast<ListViewItem>().Select(i => i.Text).ToList()).Contains("4-B Sınıfı")));
            Assert.Equal(1, OnUi(() => Get<ListView>("listViewBagliOkuyucuListesi").Items[0].ImageIndex));
        }

        [Fact]
        public void A_known_card_shows_the_student_and_parent_pulses_the_door_and_uploads_the_photo()
        {
            SendCard("00A1B2C3");
            // The reader commands are checked in the order the window writes them.
            Assert.Equal(new byte[] { 0x71, 1 }, ReadCommand(2));
            Assert.Equal(new byte[] { 0x42, 0x2C, 0x01 }, ReadCommand(3));
            Assert.True(Ui.WaitFor(() => Text("lblStudentName") == "Ali Veli - 3-A"));
            Assert.Equal("Ayşe Veli", Text("lblParentName"));
            Assert.True(Ui.WaitFor(() => OnUi(() => Get<PictureBox>("imgStudent").ImageLocation)?.EndsWith("student-5.png") == true));
            // The photo upload may take longer than the other steps, so it gets a wider wait.
            Assert.True(Ui.WaitFor(() => _server.Get("/operator/movements").Contains(_server.BaseUrl + "/files/uploads/"), 15000));
        }

        [Fact]
        public void An_unknown_card_shows_the_server_message_and_beeps_twice()
        {
            SendCard("0BADCAFE11");
            Assert.Equal(new byte[] { 0x71, 1 }, ReadCommand(2));
            Assert.Equal(new byte[] { 0x71, 2 }, ReadCommand(2));
            Assert.True(Ui.WaitFor(() => Text("LblDisplayMessage").Contains("0BADCAFE11 sistemde bulunamadı")));
        }

        [Fact]
        public void A_card_through_the_local_database_shows_the_student_and_stores_the_movement()
        {
            // Switched on before the card is typed, so the lookup and the movement go through the
            // local database.
            GlobalSetting.AppSettings.EnabledDatabase = true;
            // As the login does: the window may already have opened the file empty for its class list.
            Assert.True(new ClientManager().CreateDatabase());
            // Fills the local database before the card is looked up.
            KioskServerFixture.SyncPass(allData: true);
            TypeAndEnter("txtKartOkutTest", "00A1B2C3");
            Assert.True(Ui.WaitFor(() => Text("lblStudentName") == "Ali Veli - 3-A"));
            // Exactly one unsent movement must be stored for the one card.
            var stored = Assert.Single(new Business.Repository.KioskRepositorySqlite().StudentMovementsNotSenkron().Result);
            Assert.Equal(("Kart", "00A1B2C3"), (stored.ReadType, stored.CardNo));
        }

        [Fact]
        public void A_password_typed_on_the_kiosk_shows_the_student()
        {
            TypeAndEnter("txtPassword", "8765");
            Assert.True(Ui.WaitFor(() => Text("lblStudentName") == "Zeynep Kaya - 4-B"));
            // After an entry, the password box is emptied.
            Assert.Equal("", Text("txtPassword"));
        }

        [Fact]
        public void OpenDoor_from_the_hub_pulses_that_reader()
        {
            // The wait's result is ignored; the next assert repeats the check so that a failure
            // shows the label's actual text.
            Ui.WaitFor(() => Text("lblConnectionSignalRBilgi") == "Sunucu bağlantısı sağlandı");
            Assert.Equal("Sunucu bağlantısı sağlandı", Text("lblConnectionSignalRBilgi"));
            // Reader 1 is the Id given to the only device in the settings.
            _server.Post("/operator/openDoor/1?user=kiosk", "");
            Assert.Equal(new byte[] { 0x42, 0x2C, 0x01 }, ReadCommand(3));
        }

        [Fact]
        public void After_the_settings_dialog_the_password_box_shows_with_the_same_camera_and_a_camera_turned_off_and_on_starts_again()
        {
            void AfterSettingsDialog() => OnUi(() => typeof(HomeKioskForm).GetMethod("ReLoadLocationSetting", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, null));
            var camera = Get<AForge.Video.DirectShow.VideoCaptureDevice>("videoSource");
            // The box is hidden first, so only the reload can make it visible again
            // (PasswordEntryActive is true).
            OnUi(() => Get<TextBox>("txtPassword").Visible = false);
            AfterSettingsDialog();
            Assert.True(OnUi(() => Get<TextBox>("txtPassword").Visible));
            Assert.Same(camera, Get<AForge.Video.DirectShow.VideoCaptureDevice>("videoSource"));

            // Turning the camera off and on again must create a new, running capture device rather
            // than reuse the old one.
            GlobalSetting.AppSettings.CaptureParentWebCam = false;
            AfterSettingsDialog();
            GlobalSetting.AppSettings.CaptureParentWebCam = true;
            AfterSettingsDialog();
            var restarted = Get<AForge.Video.DirectShow.VideoCaptureDevice>("videoSource");
            Assert.NotSame(camera, restarted);
            Assert.True(restarted.IsRunning);
        }

        [Fact]
        public void The_tray_menu_hides_and_shows_the_window()
        {
            // OnUi needs a value to return, hence the 0.
            OnUi(() => { Get<ToolStripMenuItem>("gizleToolStripMenuItem").PerformClick(); return 0; });
            Assert.False(OnUi(() => _form.Visible));
            OnUi(() => { Get<ToolStripMenuItem>("gosterToolStripMenuItem").PerformClick(); return 0; });
            Assert.True(OnUi(() => _form.Visible));
        }
    }
}
