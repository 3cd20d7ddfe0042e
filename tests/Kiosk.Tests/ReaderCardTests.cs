using System.Reflection;
using Business.Models;
using KioskWinAppV2.Core;
using KioskWinAppV2.Models;
using KioskWinAppV2.Services;
using KioskWinAppV2.Views.Reader;
using Newtonsoft.Json;
using Xunit;

namespace Kiosk.Tests
{
    /// <summary>
    /// The reader editor (the older DeviceCardFrm) through its own handlers, against the stand-in.
    /// </summary>
    [Collection("server")]
    public class ReaderCardTests : IDisposable
    {
        private readonly KioskServerFixture _server;

        public ReaderCardTests(KioskServerFixture server)
        {
            _server = server;
            _server.Reset();
            var login = new ClientApiService().Login("kiosk", "1234").Result;
            // The editor works against the client of this login.
            GlobalSetting.AppSettings.Client = JsonConvert.DeserializeObject<Client>(login.Payload.ToString());
        }

        /// <summary>
        /// Saving a reader writes the settings file; it is removed after each test.
        /// </summary>
        public void Dispose() => File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json"));

        /// <summary>
        /// Designer fields may be public or private, so both are searched.
        /// </summary>
        private static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static ReaderCardForm Open(Guid? guidId) => Ui.Run(() =>
        {
            var form = new ReaderCardForm(guidId);
            form.Show();
            return form;
        });

        /// <summary>
        /// Fills a new reader's fields as a user would, with the name given.
        /// </summary>
        private static void Fill(ReaderCardForm form, string name)
        {
            Field<Control>(form, "txtCihazTanimi").Text = name;
            Field<Control>(form, "txtBaglantiSekli").Text = "Network (TCP/IP)";
            Field<Control>(form, "txtCihazIP").Text = "127.0.0.1";
            // The port is checked after the save, as 55556.
            Field<Control>(form, "txtIpPortNo").Text = "55556";
            Field<Control>(form, "txtBoudRate").Text = "9600";
            Field<Control>(form, "txtCihazTimeOut").Text = "3000";
            Field<Control>(form, "txtRoleTimeMs").Text = "300";
        }

        [Fact]
        public void A_reader_saved_in_the_editor_reaches_the_server_and_the_settings_with_a_door_time_that_can_be_deleted()
        {
            var form = Open(null);
            Ui.Run(() =>
            {
                Fill(form, "Yan Kapı");
                // Unchecked so the save can be seen to keep false, not the default.
                Field<CheckBox>(form, "chBipActive").Checked = false;
                // The COM port list: the serial ports, and WMI where it answers (not here).
                var ports = Field<ComboBox>(form, "txtComportNo");
                form.GetType().GetMethod("ComportNames_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { ports, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().Length, ports.Items.Count);
                // Adds one door time through the binding source, as a new grid row would.
                var doorTime = (ReaderDeviceDoorTime)Field<BindingSource>(form, "kapiGecisSaatleriBinding").AddNew();
                (doorTime.DayName, doorTime.StartTime, doorTime.EndTime) = ("Pazartesi", TimeSpan.FromHours(8), TimeSpan.FromHours(17));
                Field<Button>(form, "btnKaydet").PerformClick();
                return 0;
            });
            // A successful save closes the editor.
            Assert.True(Ui.WaitFor(() => Ui.Run(() => form.IsDisposed)));

            Assert.Contains("Yan Kapı", new ClientApiService().GetReaderDeviceList(1).Result.Payload.ToString());
            // Reloaded from the file to show the save reached the settings, not only memory.
            GlobalSetting.LoadSettings();
            var saved = Assert.Single(GlobalSetting.AppSettings.Devices);
            Assert.Equal(("Yan Kapı", false, 55556), (saved.CihazTanimi, saved.BipActive, saved.BaglantiIpPort));
            var doorTimes = JsonConvert.DeserializeObject<List<ReaderDeviceDoorTime>>(new ClientApiService().GetReaderDeviceDoorTimes(saved.GuidId.Value).Result.Payload.ToString());
            Assert.Equal(TimeSpan.FromHours(17), Assert.Single(doorTimes).EndTime);

            var edit = Open(saved.GuidId);
            // The editor may fill in after it is shown, so the test waits for the saved values and
            // the one door-time row.
            Assert.True(Ui.WaitFor(() => Ui.Run(() => Field<CheckBox>(edit, "chBipActive").Checked == false && edit.Controls.OfType<DevExpress.XtraGrid.GridControl>().Single().Controls.OfType<DataGridView>().Single().Rows.Count == 1)));
            Ui.Run(() =>
            {
                var grid = edit.Controls.OfType<DevExpress.XtraGrid.GridControl>().Single().Controls.OfType<DataGridView>().Single();
                // Selects the row the delete handler then removes.
                grid.CurrentCell = grid.Rows[0].Cells[0];
                edit.GetType().GetMethod("silToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edit, new object[] { edit, EventArgs.Empty });
                return 0;
            });
            Assert.True(Ui.WaitFor(() => new ClientApiService().GetReaderDeviceDoorTimes(saved.GuidId.Value).Result.Payload.ToString() == "[]"));

            // Sil, answered Yes: the reader leaves the server, then the settings.
            Ui.Run(() => { edit.BeginInvoke(new Action(Field<Button>(edit, "btnDelete").PerformClick)); return 0; });
            // PerformClick was queued with BeginInvoke because the confirmation is modal and
            // blocks the UI call until answered. Answer then finds and closes it.
            Answer(edit, DialogResult.Yes);
            Assert.True(Ui.WaitFor(() => Ui.Run(() => edit.IsDisposed)));
            Assert.DoesNotContain("Yan Kapı", new ClientApiService().GetReaderDeviceList(1).Result.Payload.ToString());
            GlobalSetting.LoadSettings();
            Assert.Empty(GlobalSetting.AppSettings.Devices);
        }

        /// <summary>
        /// Answers the message box the form has opened.
        /// </summary>
        private static void Answer(Form form, DialogResult answer)
        {
            Form message = null;
            // Any modal form other than the given one is taken as the message box.
            Assert.True(Ui.WaitFor(() => (message = Ui.Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Modal))) != null));
            Ui.Run(() => message.DialogResult = answer);
        }

        [Fact]
        public void A_save_stopped_by_the_name_message_or_a_server_that_does_not_answer_leaves_the_reader_new_so_the_next_save_adds_it_once()
        {
            var form = Open(null);
            Ui.Run(() =>
            {
                // An empty name makes the save stop on a message.
                Fill(form, "");
                form.BeginInvoke(new Action(Field<Button>(form, "btnKaydet").PerformClick));
                return 0;
            });
            Answer(form, DialogResult.OK);
            // The first save ends (and enables its button again) once the message is closed.
            Assert.True(Ui.WaitFor(() => Ui.Run(() => Field<Button>(form, "btnKaydet").Enabled)));

            // The second save goes to an endpoint that does not answer; it must end with a message
            // and add nothing to the settings.
            GlobalSetting.EndPointUrl = "http://127.0.0.1:9/api/";
            Ui.Run(() =>
            {
                Field<Control>(form, "txtCihazTanimi").Text = "Arka Kapı";
                form.BeginInvoke(new Action(Field<Button>(form, "btnKaydet").PerformClick));
                return 0;
            });
            Answer(form, DialogResult.OK);
            Assert.True(Ui.WaitFor(() => Ui.Run(() => Field<Button>(form, "btnKaydet").Enabled)));
            Assert.Empty(GlobalSetting.AppSettings.Devices);
            // Restored so the third save reaches the server.
            GlobalSetting.EndPointUrl = GlobalSetting.AppSettings.EndPointUrl;

            Ui.Run(() =>
            {
                form.BeginInvoke(new Action(Field<Button>(form, "btnKaydet").PerformClick));
                return 0;
            });
            Assert.True(Ui.WaitFor(() => Ui.Run(() => form.IsDisposed)));

            var onServer = JsonConvert.DeserializeObject<List<ReaderDevice>>(new ClientApiService().GetReaderDeviceList(1).Result.Payload.ToString()).Where(d => d.CihazTanimi == "Arka Kapı");
            GlobalSetting.LoadSettings();
            // After two failed saves, the third adds the reader exactly once, with the same GuidId
            // on the server and in the settings.
            Assert.Equal(Assert.Single(onServer).GuidId, Assert.Single(GlobalSetting.AppSettings.Devices).GuidId);
        }
    }
}
