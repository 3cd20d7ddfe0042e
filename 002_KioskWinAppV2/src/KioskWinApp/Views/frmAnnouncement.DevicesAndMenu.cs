/*
 * Keeps the announcement form's card readers connected and handles its menu actions and screen
 * messages. A timer tick walks ActiveDevices and chooses a path by model string: serial models
 * reopen their port, and TCP models first ping the stored address. If the ping fails, a TCP device
 * is looked up over mDNS, its new address is saved to GlobalSettings, and it reconnects. Each
 * outcome is reported through TextEditWrite and KapiListesineEkle. The openSetting flag links the
 * settings menu to that timer, so the finally block of a tick in progress does not restart it
 * while the dialog is open. The remaining methods are status-label helpers, application exit,
 * desktop shortcut creation and mouse-wheel resizing of the wait logo.
 */
using DevExpress.XtraEditors;
using IWshRuntimeLibrary;
using KioskWinApp.Core;
using KioskWinApp.Core.Entity;
using KioskWinApp.Helpers;
using KioskWinApp.HubModels;
using KioskWinApp.Models;
using KioskWinApp.Models.ResponseModels;
using KioskWinApp.Properties;
using KioskWinApp.Services;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Zeroconf;

namespace KioskWinApp.Views
{
    public partial class frmAnnouncement : Form
    {
        /// <summary>
        /// Each await gives control back while the device is looked up or connected, and
        /// ConnectAsync throws on failure. Ping.Send is synchronous, so each TCP device whose
        /// stored address does not answer holds the calling thread for up to 2000 ms before the
        /// mDNS lookup starts.
        /// </summary>
        private async void tmrDeviceReconnect_Tick(object sender, EventArgs e)
        {
            // Every reconnect pass turns the ping timer back on if it is off, whatever disabled
            // it.
            if(!tmrDevicePing.Enabled )
            {
                tmrDevicePing.Enabled = true;
            }
            // With an empty list the tick does nothing, and the reconnect timer is neither stopped
            // nor restarted.
            if (ActiveDevices.Count > 0)
            {
                foreach (var device in ActiveDevices)
                {
                    // The timer is stopped before each device and restarted in the finally block
                    // after that device. This keeps the timer off while that device's awaited
                    // lookup, update or connect is pending. The next device stops it again.
                    tmrDeviceReconnect.Stop();

                    try
                    {
                        // This serial model is handled only when IsConnected is false and a
                        // SerialPort object already exists; otherwise the device is skipped on
                        // this tick.
                        if (device.Device.CihazModel == "RaltevexKioskQR")
                        {
                            if (!device.IsConnected)
                            {
                                // baglantiDenemeSayisi is one counter shared by all devices. The
                                // post-increment prints the value before it is raised, so three
                                // messages in a row show 0, 1, 2.
                                TextEditWrite(string.Format("{0} bağlantısı deneniyor IsConnected false - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                if (device.serialPort != null)
                                {
                                    try
                                    {
                                        // Open throws if the port is missing or in use. The catch
                                        // below then leaves IsConnected false, so the next tick
                                        // tries again.
                                        device.serialPort.Open();
                                        device.IsConnected = true;
                                        // The handler is attached only after Open has succeeded.
                                        // The anonymous delegate captures this loop's device, so
                                        // QR_ResponseEvent learns which device the bytes came
                                        // from. SerialPort raises DataReceived on a secondary
                                        // thread.
                                        device.serialPort.DataReceived += delegate (object sndr,
                                                                                                                SerialDataReceivedEventArgs evnt)
                                        {
                                            QR_ResponseEvent(sndr, evnt, device);
                                        };
                                        TextEditWrite(string.Format("{0} bağlantısı sağlandı - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                    }
                                    catch (Exception ex)
                                    {
                                        TextEditWrite(device.Device.CihazTanimi + " bağlantısı yok..");

                                    }
                                }
                            }


                        }


                        else if (device.Device.CihazModel.Contains("RaltevexTCP"))
                        {
                            // A TCP device whose tcpClient is still null is skipped completely: no
                            // ping, no lookup and no status change.
                            if (device.tcpClient != null)
                            {
                                try
                                {
                                    TextEditWrite(string.Format("{0} bağlantısı kontrol ediliyor - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));

                                    Ping siteping = new Ping();
                                    // The ping uses a 2000 ms timeout. Any status other than
                                    // Success sends the device down the lookup path, as if its
                                    // address had changed.
                                    var replay = siteping.Send(device.Device.BaglantiIp, 2000);
                                    if (replay.Status != IPStatus.Success)
                                    {
                                        TextEditWrite(string.Format("{0} {1} adresine bağlantı yok - {2}", device.Device.CihazTanimi, device.Device.BaglantiIp, baglantiDenemeSayisi++));
                                        // The status is set to NetworkdeYok before the lookup, so
                                        // it is on screen while ResolveAsync runs.
                                        KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.NetworkdeYok);
                                        var found = await ZeroconfResolver.ResolveAsync("_raltevex._tcp.local.");
                                        // Matching is by the advertised DisplayName against
                                        // CihazId. FirstOrDefault gives null when no host on the
                                        // network uses that name.
                                        var anyDevice = found.FirstOrDefault(t => t.DisplayName == device.Device.CihazId);
                                        if (anyDevice != null)
                                        {
                                            TextEditWrite(string.Format("{0} ağda bulundu - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                            device.Device.BaglantiIp = anyDevice.IPAddress;
                                            // First throws if no settings entry has this CihazId.
                                            // The catch below then marks the device BaglantiYok.
                                            var x = GlobalSettings.AppSettingGlobal.Devices.Where(t => t.CihazId == anyDevice.DisplayName).First();
                                            x.BaglantiIp = anyDevice.IPAddress;
                                            // The new address is saved to disk before the server
                                            // update, so it is kept even if UpdateReaderDevice
                                            // throws.
                                            GlobalSettings.SaveSettings();

                                            DisplayMessage("Cihaz güncellemesi gönderilyior.");
                                            // The updated settings entry is sent through
                                            // clientService. A failure here skips the connect
                                            // attempt and lands in the catch below.
                                            await clientService.UpdateReaderDevice(x);
                                            DisplayMessage("Cihaz güncellendi.");


                                            Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - UpdateReaderDevice Online-tmrDeviceReconnect");

                                            // device.Device.BaglantiIp was already set to the
                                            // resolved address above, so both placeholders print
                                            // the new address.
                                            TextEditWrite(string.Format("{0} adresi güncellendi --> {1} - {2}", device.Device.BaglantiIp, anyDevice.IPAddress, baglantiDenemeSayisi++));
                                            // Bagli and IsConnected are set before the connection
                                            // exists. The else branch and the catch overwrite them
                                            // if the connect fails.
                                            device.IsConnected = true;
                                            KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.Bagli);
                                            device.tcpClient = new TcpClient();
                                            // ConnectAsync throws when the host refuses or cannot
                                            // be reached. That skips the rest of this block and
                                            // goes to the catch below.
                                            await device.tcpClient.ConnectAsync(device.Device.BaglantiIp, device.Device.BaglantiIpPort);
                                            if (device.tcpClient.Connected)
                                            {
                                                TextEditWrite(string.Format("{0} bağlantı tekrar sağlandı - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                                device.stream = device.tcpClient.GetStream();
                                                device.IsConnected = true;
                                                // With this NetworkStream read timeout, a read that
                                                // waits more than 2000 ms for data throws an
                                                // IOException on the reader thread.
                                                device.stream.ReadTimeout = 2000;
                                                // The "RaltevexTCPQuery" model gets the query-style
                                                // reader loop, and all other RaltevexTCP models get
                                                // the event-style loop. Each successful connect
                                                // starts a new thread for the device.
                                                if (device.Device.CihazModel == "RaltevexTCPQuery")
                                                {
                                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Create TCP_ResponseEvent tmrDeviceReconnect");
                                                    // Thread.Start passes the device as the object
                                                    // parameter of the reader method.
                                                    Thread thrd = new Thread(TCP_ResponseEventQuery);
                                                    thrd.Start(device);
                                                }
                                                else
                                                {
                                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Create TCP_ResponseEvent tmrDeviceReconnect");
                                                    Thread thrd = new Thread(TCP_ResponseEvent);
                                                    thrd.Start(device);
                                                }


                                                KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.Bagli);
                                                TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                            }
                                            else
                                            {
                                                // Reached only if ConnectAsync returns without
                                                // throwing but the client is not connected.
                                                TextEditWrite(string.Format("{0} bağlantısı denendi başarısız !- {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                                KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.BaglantiYok);
                                                device.IsConnected = false;
                                            }
                                        }
                                        else
                                        {

                                            // The device is not advertised on the network either,
                                            // so it is marked Arananda and keeps its stored
                                            // address.
                                            KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.Arananda);
                                            device.IsConnected = false;
                                            // Ekrana uyarı mesajı gönder
                                            TextEditWrite(device.Device.CihazTanimi + " cihaz networke bağlı değil ..");

                                            // The devices after this one are still checked; the
                                            // finally block still restarts the timer.
                                            continue;


                                        }


                                    }
                                    else
                                    {
                                        // The ping succeeded. A device already flagged connected
                                        // is only reported healthy; one that is not connected is
                                        // reconnected at its stored address, with no lookup.
                                        if (!device.IsConnected)
                                        {
                                            TextEditWrite(string.Format("{0} bağlantısı IsConnected false - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));


                                            device.tcpClient = new TcpClient();
                                            // The new TcpClient replaces the old one in the device
                                            // before the connect is tried, so the previous client
                                            // object is no longer referenced by the device.
                                            await device.tcpClient.ConnectAsync(device.Device.BaglantiIp, device.Device.BaglantiIpPort);
                                            if (device.tcpClient != null && device.tcpClient.Connected)
                                            {
                                                TextEditWrite(string.Format("{0} bağlantısı tekrar oluşturuldu ve başarılı - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                                device.stream = device.tcpClient.GetStream();
                                                device.IsConnected = true;
                                                device.stream.ReadTimeout = 2000;
                                                // The same model split as above picks the reader
                                                // loop for the fresh stream.
                                                if (device.Device.CihazModel == "RaltevexTCPQuery")
                                                {
                                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Create TCP_ResponseEvent tmrDeviceReconnect");
                                                    Thread thrd = new Thread(TCP_ResponseEventQuery);
                                                    thrd.Start(device);
                                                }
                                                else
                                                {
                                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Create TCP_ResponseEvent tmrDeviceReconnect");
                                                    Thread thrd = new Thread(TCP_ResponseEvent);
                                                    thrd.Start(device);
                                                }

                                                KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.Bagli);
                                                TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");

                                            }
                                            else
                                            {
                                                TextEditWrite(string.Format("{0} bağlantısı Connected false - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                                KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.BaglantiYok);
                                                device.IsConnected = false;
                                            }

                                        }
                                        else
                                        {
                                            // A healthy device resets the shared counter, so the
                                            // next message from any device starts again at 0.
                                            TextEditWrite(string.Format("{0} bağlantısı sağlıklı - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                            baglantiDenemeSayisi = 0;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed lookup, update or connect leaves the device shown as
                                    // not connected, and says why.
                                    device.IsConnected = false;
                                    // IsConnected is now false, so the next tick takes the
                                    // reconnect path for this device again.
                                    KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.BaglantiYok);
                                    TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                                }
                            }
                        }
                        else if (device.Device.CihazModel.Contains("İsbi"))
                        {
                            // This model family follows the same ping, lookup and reconnect steps
                            // as the previous branch. It starts no reader thread and sends no
                            // server update; it only replaces the client and stream on the device.
                            if (device.tcpClient != null)
                            {
                                try
                                {
                                    TextEditWrite(string.Format("{0} bağlantısı kontrol ediliyor - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));

                                    Ping siteping = new Ping();
                                    var replay = siteping.Send(device.Device.BaglantiIp, 2000);
                                    if (replay.Status != IPStatus.Success)
                                    {
                                        TextEditWrite(string.Format("{0} {1} adresine bağlantı yok - {2}", device.Device.CihazTanimi, device.Device.BaglantiIp, baglantiDenemeSayisi++));
                                        KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.NetworkdeYok);
                                        var found = await ZeroconfResolver.ResolveAsync("_raltevex._tcp.local.");
                                        var anyDevice = found.FirstOrDefault(t => t.DisplayName == device.Device.CihazId);
                                        if (anyDevice != null)
                                        {
                                            TextEditWrite(string.Format("{0} ağda bulundu - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                            device.Device.BaglantiIp = anyDevice.IPAddress;
                                            // The resolved address is saved to the local settings
                                            // only; this branch does not call
                                            // clientService.UpdateReaderDevice.
                                            var x = GlobalSettings.AppSettingGlobal.Devices.Where(t => t.CihazId == anyDevice.DisplayName).First();
                                            x.BaglantiIp = anyDevice.IPAddress;
                                            GlobalSettings.SaveSettings();

                                            TextEditWrite(string.Format("{0} adresi güncellendi --> {1} - {2}", device.Device.BaglantiIp, anyDevice.IPAddress, baglantiDenemeSayisi++));
                                            device.IsConnected = true;
                                            KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.Bagli);
                                            device.tcpClient = new TcpClient();
                                            await device.tcpClient.ConnectAsync(device.Device.BaglantiIp, device.Device.BaglantiIpPort);
                                            if (device.tcpClient.Connected)
                                            {
                                                TextEditWrite(string.Format("{0} bağlantı tekrar sağlandı - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                                device.stream = device.tcpClient.GetStream();
                                                device.IsConnected = true;
                                                // No reader thread is started here. The new stream
                                                // is only stored on the device for other code to
                                                // use.
                                                device.stream.ReadTimeout = 2000;

                                                KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.Bagli);
                                                TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                            }
                                            else
                                            {
                                                TextEditWrite(string.Format("{0} bağlantısı denendi başarısız !- {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                                KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.BaglantiYok);
                                                device.IsConnected = false;
                                            }
                                        }
                                        else
                                        {
                                            // The device was not found by the lookup, so it keeps
                                            // its stored address and is marked Arananda.
                                            KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.Arananda);
                                            device.IsConnected = false;
                                            // Ekrana uyarı mesajı gönder
                                            TextEditWrite(device.Device.CihazTanimi + " cihaz networke bağlı değil ..");

                                            // As in the other branch, the remaining devices are
                                            // still checked, and the finally block still restarts
                                            // the timer.
                                            continue;

                                        }


                                    }
                                    else
                                    {
                                        if (!device.IsConnected)
                                        {
                                            // The status is set to NetworkdeYok first and then
                                            // replaced by Bagli or BaglantiYok, depending on how
                                            // the connect ends.
                                            KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.NetworkdeYok);


                                            TextEditWrite(string.Format("{0} bağlantısı IsConnected false - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));

                                            // A fresh TcpClient is created for every attempt. If
                                            // the connect fails, the catch below closes it and sets
                                            // the stream back to null; the next tick tries again.
                                            device.tcpClient = new TcpClient();
                                            try
                                            {
                                                // The inner try catches a failed connect here, so
                                                // the outer catch below sees only errors from before
                                                // this point.
                                                await device.tcpClient.ConnectAsync(device.Device.BaglantiIp, device.Device.BaglantiIpPort);
                                                if (device.tcpClient != null && device.tcpClient.Connected)
                                                {
                                                    TextEditWrite(string.Format("{0} bağlantısı tekrar oluşturuldu ve başarılı - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                                    device.stream = device.tcpClient.GetStream();
                                                    device.IsConnected = true;
                                                    device.stream.ReadTimeout = 2000;

                                                    KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.Bagli);
                                                    TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                                }
                                                else
                                                {
                                                    TextEditWrite(string.Format("{0} bağlantısı Connected false - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                                    KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.BaglantiYok);
                                                    device.IsConnected = false;
                                                }
                                            }
                                            catch (Exception exce)
                                            {
                                                // Closing the failed client and setting the stream
                                                // to null means no later reader holds a half-open
                                                // stream.
                                                device.tcpClient.Close();
                                                device.stream = null;
                                                // The whole exception, including its stack trace, is
                                                // serialised to JSON and goes both to the text box
                                                // and to the event log through TextEditWrite.
                                                TextEditWrite(string.Format("{0} bağlantısı sağlıklı değil - {1} {2}", device.Device.CihazTanimi, baglantiDenemeSayisi++, JsonConvert.SerializeObject(exce)));
                                                KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.BaglantiYok);
                                                device.IsConnected = false;
                                                // continue goes on to the next device; the finally
                                                // block still runs first.
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            TextEditWrite(string.Format("{0} bağlantısı sağlıklı - {1}", device.Device.CihazTanimi, baglantiDenemeSayisi++));
                                            baglantiDenemeSayisi = 0;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    device.IsConnected = false;
                                    KapiListesineEkle(device.Device.CihazTanimi, (int)KapiOnlineEnum.BaglantiYok);
                                    TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                                }
                            }
                        }

                        else if (device.Device.CihazModel == "88")
                        {

                            // Model "88" is compared as an exact string. Nothing happens while the
                            // port is open. When it is closed, it is reopened and a new
                            // OkuyucuSorguluComport thread is started with this device.
                            if (device.serialPort != null)
                            {
                                try
                                {
                                    if (!device.serialPort.IsOpen)
                                    {
                                        device.serialPort.Open();
                                        device.IsConnected = true;
                                        Thread t1 = new Thread((o) => { OkuyucuSorguluComport(o); });
                                        t1.Start(device);
                                        // A successful open sets the retry count back to 0 and
                                        // clears the error label with an empty message.
                                        device.ReconnectRetryCount = 0;
                                        TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                        DisplayErrorMessage("");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The post-increment shows the count before it is raised. The
                                    // text stays on the label until a later DisplayErrorMessage or
                                    // DisplayMessage replaces it.
                                    DisplayErrorMessage(device.Device.BaglantiPort + " bağlantısı yok " + device.ReconnectRetryCount++);
                                    TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                                }
                            }
                        }

                        else if (device.Device.CihazModel == "88_V2")
                        {
                            // Model "88_V2" is matched exactly and handled the same way as "88",
                            // using the same reader method.
                            if (device.serialPort != null)
                            {
                                try
                                {

                                    // As for model "88", a port that is already open is left
                                    // alone and gets no second reader thread.
                                    if (!device.serialPort.IsOpen)
                                    {
                                        device.serialPort.Open();
                                        device.IsConnected = true;
                                        Thread t1 = new Thread((o) => { OkuyucuSorguluComport(o); });
                                        t1.Start(device);
                                        device.ReconnectRetryCount = 0;
                                        TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                        DisplayErrorMessage("");
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Same behaviour as the "88" branch: the port name and the
                                    // current retry count are shown, and the count is then raised.
                                    DisplayErrorMessage(device.Device.BaglantiPort + " bağlantısı yok " + device.ReconnectRetryCount++);
                                    TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                                }
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        // An exception from any branch, such as a null model string reaching
                        // Contains, skips only this device. The finally block still runs before
                        // the next one.
                        continue;
                    }
                    finally
                    {
                        // While the settings dialog is open, openSetting is true, so a pass still
                        // running does not restart the timer. notifyMenu_Setting_Click restarts it
                        // when the dialog closes.
                        if (!openSetting)
                        {
                            tmrDeviceReconnect.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The flag is set before the timer is stopped, so a tick waiting on an await sees it in
        /// its finally block and leaves the timer off. ShowDialog blocks until the dialog closes;
        /// after that the flag is cleared and the timer started again.
        /// </summary>
        private void notifyMenu_Setting_Click(object sender, EventArgs e)
        {
            openSetting = true;
            tmrDeviceReconnect.Stop();
            SettingsFrm settingsFrm = new SettingsFrm();
            settingsFrm.ShowDialog();
            openSetting = false;
            tmrDeviceReconnect.Start();
        }

        private void gizleToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Hide only hides the window. The process and the timers keep running, and
            // notifyMenu_ShowApp_Click shows it again.
            this.Hide();
        }

        private void notifyMenu_ShowApp_Click(object sender, EventArgs e)
        {
            this.Show();
        }


        private void cikisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only asks for confirmation here. The connection is stopped and the process ended
            // only if the user answers Yes.
            ApplicationExit();
        }


        /// <summary>
        /// async void, so the menu click returns at the first await. A No answer returns without
        /// changing anything.
        /// </summary>
        private async void ApplicationExit()
        {
            DialogResult dialogResult = MessageBox.Show("Kiosk Uygulamasından çıkmak istediğinize emin misiniz ?", "Onay Penceresi", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialogResult == DialogResult.Yes)
            {

                // Invoke runs the delegate on the UI thread and waits for it. From a menu click
                // that is already the calling thread, so the label changes at once.
                LblDisplayMessage.Invoke(new Action(() =>
                {
                    LblDisplayMessage.Visible = true;
                    LblDisplayMessage.Text = "Ugulamadan çıkış yapılıyor. Bağlantılar kapatılıyor. Lütfen bekleyiniz..";
                }));
                // The flag is set before StopAsync, so it is already true while the hub connection
                // is closing.
                applicationExit = true;
                Log.CalismaLogu("Programı kapatıldı", "Kullanıcı");
                try
                {
                   // A failure while stopping the SignalR connection is only written to the error
                   // log and does not stop the exit.
                   await connection.StopAsync();
                }
                catch (Exception ex)
                {
                    Log.HataLoguYaz(JsonConvert.SerializeObject(ex), "ApplicationExit");
                }
                finally
                {
                    // Kill runs in finally, so it happens whether StopAsync succeeded or threw. It
                    // ends the process at once, without the normal form closing sequence.
                    Process.GetCurrentProcess().Kill();
                }
            }
        }


        /// <summary>
        /// Can be called from any thread, including reader threads and the timer pass. Invoke moves
        /// the append and the event-log write onto the UI thread and blocks the caller until both
        /// are done.
        /// </summary>
        private void TextEditWrite(string message)
        {
            textEdit1.Invoke(new Action(() =>
            {
                textEdit1.AppendText(message + Environment.NewLine);
                Log.EventLogu(message, "TextEditWrite");
            }));
        }

        /// <summary>
        /// Each call cancels the previous token before making a new one. The earlier task's
        /// Task.Delay then throws, its hide step is skipped, and only the newest message's 5000 ms
        /// delay hides the label. Example: message A at 0 s and B at 3 s leave B on screen until 8
        /// s. Nothing awaits the task StartNew returns, so that cancellation exception just ends
        /// the earlier task.
        /// </summary>
        private void DisplayMessage(string message)
        {
            Task.Factory.StartNew(async () =>
            {
                cancelationDisplayMessage.Cancel();
                cancelationDisplayMessage = new CancellationTokenSource();

                LblDisplayMessage.Invoke(new Action(() =>
                {
                    LblDisplayMessage.Visible = true;
                    LblDisplayMessage.Text = message;
                }));

                // The token is read from the field after it was replaced above, so it belongs to
                // this call's source until another call cancels it.
                await Task.Delay(5000, cancelationDisplayMessage.Token);
                LblDisplayMessage.Invoke(new Action(() =>
                {
                    LblDisplayMessage.Visible = false;
                    LblDisplayMessage.Text = "";
                }));
            });
        }
        /// <summary>
        /// Unlike DisplayMessage, the label is never hidden and no token is cancelled. An empty
        /// message clears the text but leaves the label visible. A DisplayMessage started less than
        /// 5000 ms before still hides the label when its delay ends.
        /// </summary>
        private void DisplayErrorMessage(string message)
        {
            Task.Factory.StartNew(async () =>
            {
                LblDisplayMessage.Invoke(new Action(() =>
                {
                    LblDisplayMessage.Visible = true;
                    LblDisplayMessage.Text = message;
                }));
            });
        }



        /// <summary>
        /// Does nothing if the shortcut file already exists on the desktop. Otherwise it creates a
        /// shortcut to Updater.exe in the application's base directory through the Windows Script
        /// Host.
        /// </summary>
        private void ShortcutCreate()
        {
            if (System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\ProOkul Kiosk Modülü.lnk") == false)
            {
                // SpecialFolders.Item takes its key as a ref object, so the folder name is first
                // boxed into a variable.
                object shDesktop = (object)"Desktop";
                WshShell shell = new WshShell();
                var shortcutAddress = (string)shell.SpecialFolders.Item(ref shDesktop) + "\\ProOkul Kiosk Modülü.lnk";
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutAddress);

                shortcut.Description = "ProOkul Kiosk Modülü";
                shortcut.TargetPath = AppDomain.CurrentDomain.BaseDirectory + "Updater.exe";
                Icon ıcon = Resources.kiosk;
                string iconPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "kioskico.ico");
                // FileMode.Create overwrites any existing icon file. The icon is written to disk
                // because the shortcut only stores a path to it.
                using (var iconFile = new FileStream(iconPath, FileMode.Create))
                    ıcon.Save(iconFile);
                shortcut.IconLocation = iconPath;
                shortcut.Save();

            }
        }

        /// <summary>
        /// Does nothing unless disagnActive is set. Each wheel notch scales both sides by 1.1 and
        /// saves Size.ToString() to the settings file, so every notch writes the settings once.
        /// </summary>
        private void PicBoxWaitLogo_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!disagnActive)
            {
                return;
            }

            if (e.Delta > 0)
            {
                // Growth stops once either side would no longer be below 15 times the form's width
                // or height. Shrinking below has no lower limit.
                if (picBoxWaitLogo.Width < 15 * Width && picBoxWaitLogo.Height < 15 * Height)
                {
                    // The cast truncates, so steps do not undo each other exactly. Example: 100x50
                    // shrinks to 90x45 (90.9 and 45.45 truncated), and one step up gives 99x49
                    // (49.5 truncated), not 100x50.
                    picBoxWaitLogo.Width = (int)(picBoxWaitLogo.Width * 1.1);
                    picBoxWaitLogo.Height = (int)(picBoxWaitLogo.Height * 1.1);
                    GlobalSettings.AppSettingGlobal.WaitLogoSize = picBoxWaitLogo.Size.ToString();
                    GlobalSettings.SaveSettings();

                }
            }

            else
            {
                picBoxWaitLogo.Width = (int)(picBoxWaitLogo.Width / 1.1);
                picBoxWaitLogo.Height = (int)(picBoxWaitLogo.Height / 1.1);
                GlobalSettings.AppSettingGlobal.WaitLogoSize = picBoxWaitLogo.Size.ToString();
                GlobalSettings.SaveSettings();
            }


        }
    }
}
