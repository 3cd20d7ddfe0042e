using System.Reflection;
using Business.Core;
using Business.Models;
using Business.Models.Dto;
using Business.Repository;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using KioskWinAppV2.Models;
using KioskWinAppV2.Views;
using Xunit;

namespace Kiosk.Tests
{
    /// <summary>
    /// The login, sync and settings screens through their own handlers, against the stand-in.
    /// </summary>
    [Collection("server")]
    public class SettingScreensTests : IDisposable
    {
        private readonly KioskServerFixture _server;
        /// <summary>
        /// Saved settings land here. Dispose deletes the file so no test reads another's settings.
        /// </summary>
        private readonly string _settingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");

        public SettingScreensTests(KioskServerFixture server)
        {
            _server = server;
            _server.Reset();
        }

        public void Dispose() => File.Delete(_settingsFile);

        /// <summary>
        /// Controls and click handlers are private, so they are reached by reflection.
        /// </summary>
        private static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static void Call(object form, string method, params object[] args) =>
            form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);

        private static Login LogIn(string password)
        {
            var login = Ui.Run(() => new Login());
            Ui.Run(() =>
            {
                Field<TextBox>(login, "txtUserName").Text = "kiosk";
                Field<TextBox>(login, "txtPassword").Text = password;
                Call(login, "btnLogin_Click", login, EventArgs.Empty);
                return 0;
            });
            // The button stays disabled and the message stays on this text while the login call
            // runs.
            Ui.WaitFor(() => Ui.Run(() => Field<Button>(login, "btnLogin").Enabled && Field<Label>(login, "lblMessage").Text != "Giriş yapılıyor.."));
            return login;
        }

        [Fact]
        public void Login_fills_the_client_and_token_and_a_refusal_or_no_server_leaves_them_empty()
        {
            var refused = LogIn("0000");
            Assert.Equal("Kullanıcı adı veya şifre hatalı", Ui.Run(() => Field<Label>(refused, "lblMessage").Text));
            Assert.Equal(DialogResult.None, refused.DialogResult);
            Assert.True(string.IsNullOrEmpty(GlobalSetting.AppSettings.Client.Token));

            // An address with no server, to cover the unreachable case.
            GlobalSetting.EndPointUrl = "http://127.0.0.1:9/api/";
            var unreachable = LogIn("1234");
            Assert.NotEqual("", Ui.Run(() => Field<Label>(unreachable, "lblMessage").Text));
            Assert.Equal(DialogResult.None, unreachable.DialogResult);
            // Restore the working endpoint for the following login.
            GlobalSetting.EndPointUrl = GlobalSetting.AppSettings.EndPointUrl;

            var accepted = LogIn("1234");
            Assert.Equal(DialogResult.OK, accepted.DialogResult);
            Assert.False(string.IsNullOrEmpty(GlobalSetting.AppSettings.Client.Token));
            Assert.Equal(("OKUL1", "OKUL1"), (GlobalSetting.AppSettings.SchoolCode, GlobalSetting.AppSettings.Client.SchoolCode));
            // Reloading from file shows the logged-in user was saved, not only held in memory.
            GlobalSetting.LoadSettings();
            Assert.Equal("kiosk", GlobalSetting.AppSettings.Client.UserName);
        }

        [Fact]
        public void A_sync_pass_fills_the_local_database_and_sends_the_movements_and_a_failed_one_keeps_the_rows()
        {
            LogIn("1234");
            GlobalSetting.AppSettings.EnabledDatabase = true;
            KioskServerFixture.SyncPass(allData: true);
            var repository = new KioskRepositorySqlite();
            Assert.Equal(3, repository.GetClientList().Count());
            Assert.Equal("127.0.0.1", Assert.Single(GlobalSetting.AppSettings.Devices).BaglantiIp);
            Assert.Contains(repository.GetSyncReport().Result, r => r.ReportName == "Sync-Personnels");

            var found = new ClientManager().KartVeyaSifreSistemdeVarMi("00D4E5F6", "Kart").Result;
            var added = repository.AddStudentAnnouncementV2(((AnnouncemetStudentData)found.Payload).StudentParentId, "Anons", true, "Kart", "00D4E5F6", "", "").Result;
            var movement = ((StudentAnnouncementDto)added.Payload).StudentMovement;
            Assert.Single(repository.StudentMovementsNotSenkron().Result);
            // A pass without all data must still send the unsent movement, leaving none pending.
            KioskServerFixture.SyncPass(allData: false);
            Assert.Empty(repository.StudentMovementsNotSenkron().Result);
            Assert.Contains(movement.GuidId.ToString(), _server.Get("/operator/movements"));

            // A pass asked for while one runs leaves the running flag to that pass.
            var done = new ManualResetEventSlim();
            Assert.True(Ui.Run(() =>
            {
                new SyncForm(false, false, true).onProgresEnd += (s, e) => done.Set();
                new SyncForm(false, false, true);
                return GlobalSetting.IsRunnigSync;
            }));
            Assert.True(done.Wait(30000));

            // Against the unreachable address the pass fails, and the rows and device list from
            // earlier passes must stay.
            GlobalSetting.EndPointUrl = "http://127.0.0.1:9/api/";
            KioskServerFixture.SyncPass(allData: true);
            Assert.Equal(3, repository.GetClientList().Count());
            Assert.Single(GlobalSetting.AppSettings.Devices);
        }

        [Fact]
        public void The_settings_screen_opens_and_saves_an_option_that_the_next_start_reads()
        {
            GlobalSetting.AppSettings.PlaySound = true;
            GlobalSetting.SaveSettings();
            var form = Ui.Run(() => new SettingForm());
            Ui.Run(() =>
            {
                Field<CheckBox>(form, "chPlaySound").Checked = false;
                Field<CheckBox>(form, "chPasswordEntryActive").Checked = true;
                // Options are saved when the form is disposed, without any save button.
                form.Dispose();
                return 0;
            });
            // A fresh settings object, so the values below can only come from the saved file.
            GlobalSetting.AppSettings = new SettingVariables();
            GlobalSetting.LoadSettings();
            Assert.False(GlobalSetting.AppSettings.PlaySound);
            Assert.True(GlobalSetting.AppSettings.PasswordEntryActive);
        }
    }
}
