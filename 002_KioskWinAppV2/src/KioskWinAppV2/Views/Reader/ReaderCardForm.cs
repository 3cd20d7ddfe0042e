/*
 * Edits one reader device and its door-time rows, then sends them to the server and to the local
 * settings. The constructor binds the lower grid to a list of door times through a BindingSource.
 * When a GuidId is passed, it fills the editors from the matching entry in
 * GlobalSetting.AppSettings.Devices, and on Load it replaces the rows with the server's. The save
 * button copies every editor back into that device object. It adds or updates the device on the
 * server, re-sends all door times, then saves and reloads the settings before closing. The other
 * handlers delete a row or the device, and fill the COM port and TCP fields.
 */
using DevExpress.XtraEditors;
using KioskWinAppV2.Core;
using KioskWinAppV2.Models;
using KioskWinAppV2.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms;

namespace KioskWinAppV2.Views.Reader
{
    public partial class ReaderCardForm : DevExpress.XtraEditors.XtraForm
    {

        #region GLOBAL VARIABLES
        /// <summary>
        /// Sits between gridControl1 and KapiGecisSaatleri. Rows added or removed in the grid
        /// change whichever list is its DataSource at that moment.
        /// </summary>
        BindingSource kapiGecisSaatleriBinding = new BindingSource();
        /// <summary>
        /// A blank reader for a new device. FindDevicesById replaces it with the stored entry
        /// itself, not a copy, so field changes reach Devices directly.
        /// </summary>
        ReaderDevice cihaz = new ReaderDevice();
        /// <summary>
        /// Holds the door times that btnKaydet_Click sends. It is reassigned in three places, and
        /// each time the binding has to be pointed at the new list.
        /// </summary>
        List<ReaderDeviceDoorTime> KapiGecisSaatleri;
        ClientApiService clientService = new ClientApiService();

        #endregion

        #region PUBLIC METHODS
        public ReaderCardForm(Guid? guidId)
        {
            InitializeComponent();
            KapiGecisSaatleri = new List<ReaderDeviceDoorTime>();
            gridControl1.DataSource = kapiGecisSaatleriBinding;
            lkTetikCihazi.Properties.DataSource = GlobalSetting.AppSettings.Devices;

            if (guidId != null)
            {
                // This must run before the DataSource assignment below. It swaps KapiGecisSaatleri
                // for the device's stored list, so the grid first shows the locally saved times.
                FindDevicesById(guidId.Value);
                // The server call waits for Load, so the form opens with the local rows and only
                // switches lists if the server answers.
                Load += async (s, e) => await SaatleriListele(guidId);
            }

            kapiGecisSaatleriBinding.DataSource = KapiGecisSaatleri;
            gridViewSaat.BestFitColumns();
        }
        #endregion

        #region PRIVATE METHODS

        private void FindDevicesById(Guid guidId)
        {
            // Expects an entry with this GuidId. FirstOrDefault gives null when there is none, and
            // the next line then throws.
            this.cihaz = GlobalSetting.AppSettings.Devices.Where(t => t.GuidId == guidId).FirstOrDefault();
            txtCihazTanimi.Text = this.cihaz.CihazTanimi;
            txtOkuyucuTip.Text = this.cihaz.OkuyucuTipi;
            txtGecisSekli.Text = this.cihaz.KapiCalismaSekli;
            txtCihazModel.Text = this.cihaz.CihazModel;
            txtOkuyucuVersion.Text = this.cihaz.CihazVersion;
            txtBaglantiSekli.Text = this.cihaz.BaglantiSekli;
            txtCihazId.Text = this.cihaz.CihazId;
            txtComportNo.Text = this.cihaz.BaglantiPort;
            txtBoudRate.Text = this.cihaz.Baudrate.ToString();
            txtCihazIP.Text = this.cihaz.BaglantiIp;
            txtIpPortNo.Text = this.cihaz.BaglantiIpPort.ToString();
            txtCihazSifresi.Text = this.cihaz.BaglantiSifresi;
            txtCihazTimeOut.Text = this.cihaz.BaglantiTimeOut.ToString();
            chAnonsAktif.Checked = this.cihaz.AnonsAktif;
            // Setting Checked raises chKapiAcmaAktif_CheckedChanged, which enables the controls
            // that depend on it. When the stored value is false nothing fires, and the controls
            // keep their designer state.
            chKapiAcmaAktif.Checked = this.cihaz.KapiAcmaAktif;
            txtRoleTimeMs.Text = this.cihaz.RoleTimeMs.ToString();
            chZamanKontrolAktif.Checked = this.cihaz.ZamanKontrolAktif;
            lkTetikCihazi.EditValue = this.cihaz.TetikCihazId;
            chKapiAcilacakKisiTip.Text = this.cihaz.GecisYetkiTuru;
            chCihazAktif.Checked = this.cihaz.Aktif;
            chOpenDoorAsync.Checked = this.cihaz.OpenDoorAsync;
            chBipActive.Checked = this.cihaz.BipActive;
            // A device with no stored times gets a fresh empty list, so the grid can still add
            // rows to it.
            KapiGecisSaatleri = this.cihaz.ReaderDeviceDoorTimes ?? new List<ReaderDeviceDoorTime>();
            chOkuyucuUzerindeBeklet.Checked = this.cihaz.OkuyucuUzerindeRoleSuresiniBeklet;
        }

        /// <summary>
        /// Lists the reader's door times as the server holds them.
        /// </summary>
        private async Task SaatleriListele(Guid? guidId)
        {
            if (guidId != null)
            {
                var response = await clientService.GetReaderDeviceDoorTimes(guidId.Value);
                // On failure or an empty payload the local rows stay in the grid, and no message
                // is shown.
                if (response.Success && response.Payload != null)
                {
                    // The server list becomes both the grid's list and the device's stored times,
                    // so a later save sends exactly these rows.
                    KapiGecisSaatleri = cihaz.ReaderDeviceDoorTimes = JsonConvert.DeserializeObject<List<ReaderDeviceDoorTime>>(response.Payload.ToString());
                    kapiGecisSaatleriBinding.DataSource = KapiGecisSaatleri;
                }
            }
            gridViewSaat.BestFitColumns();
        }

        private async void silToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int row = gridViewSaat.FocusedRowHandle;
            // A null Id means no usable row is focused, for example in an empty grid, and nothing
            // happens.
            if (gridViewSaat.GetRowCellValue(row, colId) != null)
            {
                int id = Convert.ToInt32(gridViewSaat.GetRowCellValue(row, colId));
                // A saved door time is deleted on the server first; either way only that row
                // leaves the list, so rows added but not saved yet stay.
                if (id > 0)
                {
                    var response = await clientService.DeleteReaderDeviceDoorTime(id);
                    if (!response.Success)
                    {
                        MessageBox.Show(response.Message);
                        return;
                    }
                }
                // The row handle is taken as the position in the bound list.
                kapiGecisSaatleriBinding.RemoveAt(row);
            }
        }

        private async void btnKaydet_Click(object sender, EventArgs e)
        {
            bool yeniCihaz = false;
            btnKaydet.Enabled = false;
            try
            {
                // A reader is new until the server has given it its GuidId, so a save that stopped
                // early (the name message, a number that does not parse) leaves it new.
                if (cihaz.GuidId == null)
                {
                    // The new local Id is one more than the largest Id in Devices. With Ids 3 and
                    // 7 it becomes 8. With no devices, or no AppSettings, the count is 1 and the
                    // Id becomes 2.
                    int cihazCount = GlobalSetting.AppSettings?.Devices.Count > 0 ? GlobalSetting.AppSettings.Devices.Max(t => t.Id) : 1;
                    cihaz.Id = cihazCount + 1;
                    yeniCihaz = true;
                }

                cihaz.CihazTanimi = txtCihazTanimi.Text.Trim();
                cihaz.OkuyucuTipi = txtOkuyucuTip.Text;
                cihaz.KapiCalismaSekli = txtGecisSekli.Text;
                cihaz.CihazModel = txtCihazModel.Text;
                cihaz.CihazVersion = txtOkuyucuVersion.Text;
                cihaz.BaglantiSekli = txtBaglantiSekli.Text;
                cihaz.BaglantiPort = txtComportNo.Text.Trim();
                // A non-numeric entry here, or in the other int.Parse calls, throws. The catch shows
                // the message, nothing is added or saved, and finally re-enables the button.
                cihaz.Baudrate = int.Parse(txtBoudRate.Text.Trim());
                cihaz.BaglantiIp = txtCihazIP.Text.Trim();
                cihaz.BaglantiIpPort = int.Parse(txtIpPortNo.Text.Trim());
                cihaz.BaglantiSifresi = txtCihazSifresi.Text.Trim();
                cihaz.BaglantiTimeOut = int.Parse(txtCihazTimeOut.Text.Trim());
                cihaz.AnonsAktif = chAnonsAktif.Checked;
                cihaz.KapiAcmaAktif = chKapiAcmaAktif.Checked;
                cihaz.RoleTimeMs = int.Parse(txtRoleTimeMs.Text.Trim());
                cihaz.OkuyucuUzerindeRoleSuresiniBeklet = chOkuyucuUzerindeBeklet.Checked;
                cihaz.ZamanKontrolAktif = chZamanKontrolAktif.Checked;
                // A cleared lookup stores 0. The value is read even while chIsAnyRole has disabled
                // the lookup.
                cihaz.TetikCihazId = lkTetikCihazi.EditValue != null ? int.Parse(lkTetikCihazi.EditValue.ToString()) : 0;
                cihaz.GecisYetkiTuru = chKapiAcilacakKisiTip.Text;
                cihaz.Aktif = chCihazAktif.Checked;
                // A blank device-Id box falls back to the Id above. For a new reader that is the
                // local one, say "8", not the key the server assigns later.
                cihaz.CihazId = string.IsNullOrWhiteSpace(txtCihazId.Text.Trim()) ? cihaz.Id.ToString() : txtCihazId.Text.Trim();
                cihaz.BipActive = chBipActive.Checked;
                cihaz.OpenDoorAsync = chOpenDoorAsync.Checked;

                // Returning here adds nothing to Devices and saves nothing.
                if (string.IsNullOrEmpty(cihaz.CihazTanimi))
                {
                    MessageBox.Show("Cihaz adı girilmelidir !");
                    return;
                }
                cihaz.ClientId = GlobalSetting.AppSettings.Client.Id;
                if (yeniCihaz)
                {
                    cihaz.KayitTarihi = DateTime.Now;

                    GlobalSetting.AppSettings.Devices.Add(cihaz);
                    // The object is already in the local Devices list, so the Id changes here and
                    // below also change that list entry. Id 0 is sent so the server assigns the
                    // key, and the server's Id and GuidId are stored below.
                    cihaz.Id = 0;

                    var addReaderDevice = await clientService.AddReaderDevice(cihaz);
                    if (addReaderDevice.Success)
                    {
                        ReaderDevice responseCihaz = JsonConvert.DeserializeObject<ReaderDevice>(addReaderDevice.Payload.ToString());
                        cihaz.Id = responseCihaz.Id;
                        cihaz.GuidId = responseCihaz.GuidId;
                    }
                    else
                    {
                        // Not added on the server: the entry leaves the local list again, and the
                        // reader stays new for the next save.
                        GlobalSetting.AppSettings.Devices.Remove(cihaz);
                        MessageBox.Show(addReaderDevice.Message);
                        return;
                    }
                }
                else
                {
                    cihaz.GuncellemeTarihi = DateTime.Now;

                    // The stored entry with this Id is taken out and cihaz is appended. When cihaz
                    // is that same entry, it only moves to the end of Devices. When there is no
                    // match, Remove gets null and cihaz is simply added.
                    GlobalSetting.AppSettings.Devices.Remove(GlobalSetting.AppSettings.Devices.Where(t => t.Id == cihaz.Id).FirstOrDefault());
                    GlobalSetting.AppSettings.Devices.Add(cihaz);

                    var updateReaderDevice = await clientService.UpdateReaderDevice(cihaz);
                    if (updateReaderDevice.Success)
                    {
                        ReaderDevice responseCihaz = JsonConvert.DeserializeObject<ReaderDevice>(updateReaderDevice.Payload.ToString());
                    }
                    else
                    {
                        // A failed update only shows the message. The door times are still sent,
                        // and the settings are saved and the form closed.
                        MessageBox.Show(updateReaderDevice.Message);
                    }
                }

                // Every row, saved before or not, gets Id 0 and the current device Id, so the
                // whole list is sent to the server as new rows on each save.
                foreach (var item in KapiGecisSaatleri)
                {
                    item.Id = 0;
                    item.ReaderDeviceId = cihaz.Id;
                    item.IsActive = true;
                }
                var addReaderResult = await clientService.AddReaderDeviceDoorTimes(KapiGecisSaatleri);
                if (addReaderResult.Success)
                {
                    List<ReaderDeviceDoorTime> response = JsonConvert.DeserializeObject<List<ReaderDeviceDoorTime>>(addReaderResult.Payload.ToString());
                    // The server's rows, with their new Ids, become the device's stored times. On
                    // failure the device keeps its previous list.
                    cihaz.ReaderDeviceDoorTimes = response;
                }
                else
                {
                    MessageBox.Show(addReaderResult.Message);
                }

                // Saved, then loaded back after a 100 ms pause that blocks the UI thread. This
                // runs even when the update or door-time call failed.
                GlobalSetting.SaveSettings();
                Thread.Sleep(100);
                GlobalSetting.LoadSettings();
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                btnKaydet.Enabled = true;
            }
        }

        private void btnKapat_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private async void btnDelete_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Silme işlemi geri alınamaz, silinsin mi ? ", "Uyarı !", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == DialogResult.Yes)
            {
                // The entry is looked up by Id. A reader that was never saved has no entry, so
                // nothing happens and the form stays open.
                var device = GlobalSetting.AppSettings.Devices.Where(t => t.Id == cihaz.Id).FirstOrDefault();
                if (device != null)
                {
                    // The local entry is removed and saved only once the server has removed it.
                    var response = await clientService.RemoveReaderDevice(device.GuidId ?? Guid.Empty);
                    if (!response.Success)
                    {
                        MessageBox.Show(response.Message);
                        return;
                    }
                    GlobalSetting.AppSettings.Devices.Remove(device);
                    GlobalSetting.SaveSettings();
                    this.Close();
                }

            }
        }

        private string[] GetPortNames()
        {
            // The plain serial port names come first, for example "COM3".
            List<string> items = new List<string>(System.IO.Ports.SerialPort.GetPortNames());
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity");
                foreach (ManagementObject item in searcher.Get())
                {

                    // Only Plug and Play entries whose caption holds "(COM" are added, by their
                    // friendly Name. A port can therefore be listed twice, as "COM3" and as "USB
                    // Serial Device (COM3)". comPort_SelectedIndexChanged turns the second form
                    // back into "COM3".
                    if (item["Caption"] != null && item["Caption"].ToString().Contains("(COM"))
                    {
                        items.Add(item.GetPropertyValue("Name").ToString());
                    }
                }
                return items.ToArray();
            }
            catch (Exception ex)
            {
                // Where WMI does not answer (no Windows), the serial port names are all there is.
                Serilog.Log.Warning("GetPortNames WMI: {Message}", ex.Message);
                return items.ToArray();
            }

        }

        private void ComportNames_MouseDown(object sender, MouseEventArgs e)
        {
            ComboBoxEdit comboBox = (ComboBoxEdit)sender;
            if (comboBox.Properties.Items.Count > 0)
            {
                comboBox.Properties.Items.Clear();
            }

            // The list is rebuilt on every mouse press, so ports plugged in after the form opened
            // show up.
            comboBox.Properties.Items.AddRange(GetPortNames());
        }

        private void comPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxEdit comboBox = (ComboBoxEdit)sender;
            // Turns a friendly name into the port name. "USB Serial Device (COM3)" splits to
            // "COM3)" and becomes "COM3". It takes the text after the last '(', so an earlier one
            // in the name is passed over; a name without one ("/dev/ttyS0") is the port name as
            // it is.
            if (!comboBox.Text.StartsWith("COM") && comboBox.Text.Contains("("))
            {
                comboBox.Text = comboBox.Text.Split('(').Last().Replace(")", "");
            }
        }

        private void btnDeviceSearchForTcp_Click(object sender, EventArgs e)
        {

            // The screen starts on its own port, the one the found device answers on (55555), not
            // on the editor's.
            var searchDeviceFrm = new DeviceDiscoveryForm(txtCihazIP.Text.Trim());
            if (searchDeviceFrm.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(searchDeviceFrm.SelectedIp))
            {
                // A device picked by the network search is set to TCP on its port (55555).
                txtIpPortNo.Text = searchDeviceFrm.SelectedPort.ToString();
                txtBaglantiSekli.Text = "Network (TCP/IP)";
                txtCihazIP.Text = searchDeviceFrm.SelectedIp;
                // A name the user has already typed is kept. Only a blank name takes the
                // discovered device's name.
                if (string.IsNullOrWhiteSpace(txtCihazTanimi.Text))
                    txtCihazTanimi.Text = searchDeviceFrm.SelectedDeviceName;
            }
        }

        #endregion

        private void txtCihazModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (txtCihazModel.Text == "İsbi")
            {
                // Choosing "İsbi" clears and disables the wait option. Choosing another model does
                // not turn it back on. Only a change of chKapiAcmaAktif does.
                chOkuyucuUzerindeBeklet.Checked = chOkuyucuUzerindeBeklet.Enabled = false;
            }
        }

        private void txtBaglantiSekli_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void chIsAnyRole_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling leaves the lookup's value in place, and btnKaydet_Click still saves it as
            // TetikCihazId.
            lkTetikCihazi.Enabled = !chIsAnyRole.Checked;
        }

        private void chKapiAcmaAktif_CheckedChanged(object sender, EventArgs e)
        {
            // The three relay-related controls follow this box together. The designer starts the
            // wait and Async boxes disabled, while the relay-time box starts enabled.
            chOkuyucuUzerindeBeklet.Enabled = txtRoleTimeMs.Enabled = chOpenDoorAsync.Enabled = chKapiAcmaAktif.Checked;
        }

        private void gridViewSaat_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {

        }

    }
}
