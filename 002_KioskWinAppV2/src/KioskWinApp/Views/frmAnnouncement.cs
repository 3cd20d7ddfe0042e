/*
 * Connects the kiosk to its configured readers and keeps reading from them. ConnectDevice first
 * turns every active entry of GlobalSettings.AppSettingGlobal.Devices into an ActiveDevice in the
 * shared ActiveDevices list, with an unopened SerialPort or an unconnected TcpClient, and only
 * then walks that list to open each one as its CihazModel requires. Serial models subscribe a
 * DataReceived handler, start a polling thread or are polled from a timer; TCP models get
 * TCP_ResponseEvent or TCP_ResponseEventQuery on a thread of their own. The handlers and loops
 * shown pass accepted reply strings to ReadDeviceData with the ActiveDevice, and
 * TCP_ResponseEventQuery and Yotekv2_Sorgulu_ResponseEvent share the Lock_QR_Response object.
 */
using PRILEREN;
using KioskWinApp.Core;
using KioskWinApp.Core.GlobalEnums;
using KioskWinApp.Helpers;
using KioskWinApp.Models;
using KioskWinApp.Models.Json;
using KioskWinApp.Services;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Zeroconf;

namespace KioskWinApp.Views
{
    public partial class frmAnnouncement : Form
    {
        private void PrilerenReader_OnConnected(string IpAddressOrComPort)
        {
        }
        private void PrilerenReader_OnReceviceData(string IpAddressOrComPort, byte ReaderId, byte[] Data)
        {
        }


        private void PrilerenReader_OnReceviceText(string IpAddressOrComPort, byte ReaderId, string Data)
        {
        }

        #region Cihazlarla bağlantı kurma


        /// <summary>
        /// Works in two phases so that ActiveDevices is complete before any connection is tried:
        /// the first loop only builds objects, the second opens them. Each device's entry in the
        /// door list is first set to Disconnected and moves to Connected only in a branch that
        /// succeeds. tmrDeviceReconnect is started at the end whether or not any device connected.
        /// </summary>
        private async Task ConnectDevice()
        {
            Log.CalismaLogu("ConnectDevice starting", "ConnectDevice", "");
            // A new id for each call; the ConnectDevice log calls that pass uuId as their last
            // argument can then be grouped by connection pass.
            uuId = Guid.NewGuid().ToString();
            Log.CalismaLogu("check devices", "ConnectDevice", uuId);
            foreach (OkuyucuCihaz device in GlobalSettings.AppSettingGlobal.Devices)
            {
                // The try covers one device at a time. An exception, such as a null BaglantiPort,
                // is logged with the device and the loop goes on; because Add comes last, that
                // device is not put in ActiveDevices.
                try
                {
                    Log.CalismaLogu("check devices", JsonConvert.SerializeObject(device), uuId);
                    if (device.Aktif)
                    {
                        ActiveDevice activeDevice = new ActiveDevice();
                        activeDevice.Device = device;
                        // The connection type matches the substring "port" case-insensitively, so
                        // "COM Port" takes the serial path. "Network (TCP/IP)" must match exactly
                        // and, lowered, contains no "port". Any other value leaves both serialPort
                        // and tcpClient null, yet the device is still added.
                        if (device.BaglantiSekli.ToLower().Contains("port"))
                        {
                            Log.CalismaLogu("activeDevice.serialPort Start", "ConnectDevice", uuId);
                            // An empty BaglantiPort leaves serialPort null, and the serial
                            // branches below then skip opening this device.
                            if (device.BaglantiPort.Length > 0)
                            {
                                // The port is created but not opened here. Each model branch
                                // decides whether to open it directly or to hand the port name to
                                // the PRILEREN ReaderManager.
                                activeDevice.serialPort = new System.IO.Ports.SerialPort(device.BaglantiPort, device.Baudrate, Parity.None, 8);
                            }
                        }
                        else if (device.BaglantiSekli == "Network (TCP/IP)")
                        {
                            Log.CalismaLogu("activeDevice.TcpClient Start", "ConnectDevice", uuId);
                            // The client is created unconnected; only the YotekTCP and İsbi
                            // branches below connect it, after a successful ping.
                            activeDevice.tcpClient = new TcpClient();
                            Log.CalismaLogu("activeDevice.TcpClient - " + JsonConvert.SerializeObject(activeDevice.serialPort), "ConnectDevice", uuId);
                        }
                        ActiveDevices.Add(activeDevice);
                    }
                    else Log.CalismaLogu("item no active", device.CihazTanimi, uuId);

                }
                catch (Exception ex)
                {
                    Log.CalismaLogu("Devices.foreach " + JsonConvert.SerializeObject(ex) + "\r\n" + JsonConvert.SerializeObject(device), "ConnectDevice", uuId);
                }
            }

            if (ActiveDevices.Count > 0)
            {
                foreach (ActiveDevice device in ActiveDevices)
                {
                    KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);

                    // Models are tested in this order and the first match wins, with exact names
                    // mixed with substring tests. For example "YotekTCPQuery" and "YotekTCPHex"
                    // both land in the YotekTCP branch, and a name containing "88" reaches its
                    // branch only if no earlier test matched it.
                    if (device.Device.CihazModel == "YotekKioskQR")
                    {
                        Log.CalismaLogu("CihazModel YotekKioskQR", "ConnectDevice", uuId);
                        if (device.serialPort != null)
                        {
                            try
                            {
                                Log.CalismaLogu("CihazModel opening", "ConnectDevice", uuId);
                                device.serialPort.Open();
                                Log.CalismaLogu("CihazModel openned", "ConnectDevice", uuId);
                                // The handler is attached only after Open succeeded. The lambda
                                // captures this iteration's device, so each port's events are
                                // handled with their own ActiveDevice.
                                device.serialPort.DataReceived += (sender, e) => QR_ResponseEventv1(sender, e, device);
                                device.IsConnected = true;
                                Log.CalismaLogu("CihazModel IsConnected", "ConnectDevice", uuId);
                                TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                            }
                            catch (Exception ex)
                            {
                                Log.CalismaLogu("CihazModel " + JsonConvert.SerializeObject(ex), "ConnectDevice", uuId);
                                TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                            }
                        }
                    }
                    else if (device.Device.CihazModel.Contains("YotekTCP"))
                    {
                        Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - YotekTCP", "", "");
                        try
                        {
                            TextEditWrite(device.Device.CihazTanimi + " Bağlantısı deneniyor.. ");

                            Ping ping = new Ping();
                            // Ping.Send is synchronous and waits up to 2000 ms, so each
                            // unreachable reader holds up this loop for that long. A failed ping
                            // marks the device Disconnected without any TCP attempt.
                            PingReply reply = ping.Send(device.Device.BaglantiIp, 2000);
                            if (reply.Status == IPStatus.Success)
                            {
                                Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - IPStatus.Success", "", "");
                                // A refused or failed connect throws into the catch below, which
                                // marks the device Disconnected.
                                await device.tcpClient.ConnectAsync(device.Device.BaglantiIp, device.Device.BaglantiIpPort);

                                if (device.tcpClient.Connected)
                                {
                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Connected", "", "");

                                    device.stream = device.tcpClient.GetStream();
                                    device.IsConnected = true;
                                    // Blocking reads on this stream give up after 2000 ms with an
                                    // IOException instead of waiting indefinitely.
                                    device.stream.ReadTimeout = 2000;

                                    // YotekTCPQuery gets the query loop, which receives at most
                                    // five bytes per pass. Every other YotekTCP model, like the
                                    // İsbi branch, uses TCP_ResponseEvent. Both threads are
                                    // foreground threads by default, so a running loop keeps the
                                    // process alive.
                                    if (device.Device.CihazModel == "YotekTCPQuery")
                                    {
                                        Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Create TCP_ResponseEvent", "", "");
                                        Thread ResponseEventThreadQuery = new Thread(new ParameterizedThreadStart(TCP_ResponseEventQuery));
                                        ResponseEventThreadQuery.Start(device);
                                    }
                                    else
                                    {
                                        Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Create TCP_ResponseEvent", "", "");
                                        Thread ResponseEventThread = new Thread(new ParameterizedThreadStart(TCP_ResponseEvent));
                                        ResponseEventThread.Start(device);
                                    }

                                    KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Connected);
                                    // Started for each device that connects; the timer is a single
                                    // shared one, not one per device.
                                    tmrDevicePing.Start();
                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Thread.Start", "", "");
                                    TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                }
                                else KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                            }
                            else
                            {
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                                Log.CalismaLogu(device.Device.CihazTanimi + " Cihaza ulaşamıyor ", "", "");
                                TextEditWrite(device.Device.CihazTanimi + " Cihaza ulaşamıyor ");
                            }
                        }
                        catch (Exception ex)
                        {
                            KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                            TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                        }
                    }
                    else if (device.Device.CihazModel.Contains("İsbi"))
                    {
                        Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - İsbi", "", "");
                        try
                        {
                            TextEditWrite(device.Device.CihazTanimi + " Bağlantısı deneniyor.. ");

                            Ping ping = new Ping();
                            PingReply reply = ping.Send(device.Device.BaglantiIp, 2000);

                            if (reply.Status == IPStatus.Success)
                            {
                                Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - IPStatus.Success", "", "");
                                await device.tcpClient.ConnectAsync(device.Device.BaglantiIp, device.Device.BaglantiIpPort);

                                if (device.tcpClient.Connected)
                                {
                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Connected", "", "");

                                    device.stream = device.tcpClient.GetStream();
                                    device.IsConnected = true;
                                    device.stream.ReadTimeout = 2000;


                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Create TCP_ResponseEvent", "", "");
                                    Thread ResponseEventThread = new Thread(new ParameterizedThreadStart(TCP_ResponseEvent));
                                    ResponseEventThread.Start(device);

                                    KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Connected);
                                    tmrDevicePing.Start();
                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - Thread.Start", "", "");
                                    TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                }
                                else KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                            }
                            else
                            {
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                                Log.CalismaLogu(device.Device.CihazTanimi + " Cihaza ulaşamıyor ", "", "");
                                TextEditWrite(device.Device.CihazTanimi + " Cihaza ulaşamıyor ");
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.CalismaLogu($"Exception - {device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} {JsonConvert.SerializeObject(ex)}", "", "");
                            KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                            TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                        }
                    }
                    else if (device.Device.CihazModel.Contains("Yotekv2sorgulu"))
                    {
                        if (device.serialPort != null)
                        {
                            try
                            {
                                device.serialPort.Open();
                                device.IsConnected = true;
                                tmrYotekV2Sorgulu.Tick += (s, e) => { Yotekv2_SorguluV2_Response(device); };
                                tmrYotekV2Sorgulu.Start();
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Connected);
                                TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                            }
                            catch (Exception ex)
                            {
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                                TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                            }
                        }
                    }
                    else if (device.Device.CihazModel == "acs_ekran")
                    {
                        Log.CalismaLogu("acs_ekran", "ConnectDevice", uuId);
                        // Set before anything else, so a missing port or a failed open leaves the
                        // device in this state.
                        KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                        if (device.serialPort != null)
                        {
                            try
                            {
                                device.PrilerenReaderManager = new ReaderManager();

                                // The PRILEREN ReaderManager opens the port by name itself. The
                                // SerialPort object here only carries the name and baud rate and
                                // is never opened.
                                if (device.PrilerenReaderManager.OpenPort(device.serialPort.PortName, device.serialPort.BaudRate))
                                {
                                    Log.CalismaLogu("acs_ekran baglantiAcik", "ConnectDevice", uuId);

                                    // ReaderManager keeps its readers keyed by port name, so the
                                    // lookup uses the same name that OpenPort was given.
                                    device.PrilerenReader = device.PrilerenReaderManager.Readers[device.serialPort.PortName];
                                    device.IsConnected = true;
                                    string response = "";

                                    // Convert.ToByte parses the decimal strings, giving the bytes
                                    // 150 and 10; any reply is written to response.
                                    device.PrilerenReader.SendData(Convert.ToByte("150"), Convert.ToByte("10"), "", out response, 500);
                                    tmrDevicePing.Start();
                                    KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Connected);

                                    TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                }
                                else
                                {
                                    TextEditWrite(device.Device.CihazTanimi + "Kart okuyucu bağlantısı açılamadı !");
                                    Log.CalismaLogu("acs_ekran baglantiAcik - No", "ConnectDevice", uuId);
                                    device.IsConnected = false;
                                }

                                // The polling thread starts only when OpenPort succeeded, which set
                                // IsConnected above.
                                if (device.IsConnected)
                                {
                                    // The polling thread receives the ActiveDevice as its object
                                    // argument, in the same way as the acs, 88 and Yotek branches.
                                    Thread ResponseEventThread = new Thread(new ParameterizedThreadStart((o) => { OkuyucuSorguluComport(o); }));
                                    ResponseEventThread.Start(device);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.HataLoguYaz(JsonConvert.SerializeObject(ex), "ConnectDevice acs_ekran_ex", "");
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                                TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                            }
                        }
                        else
                        {
                            Log.CalismaLogu("port is null", "ConnectDevice", uuId);
                        }
                    }
                    else if (device.Device.CihazModel == "acs")
                    {
                        if (device.serialPort != null)
                        {
                            try
                            {
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);

                                device.PrilerenReaderManager = new ReaderManager();

                                if (device.PrilerenReaderManager.OpenPort(device.serialPort.PortName, device.serialPort.BaudRate))
                                {
                                    device.IsConnected = true;
                                    device.PrilerenReader = device.PrilerenReaderManager.Readers[device.serialPort.PortName];

                                    Thread ResponseEventThread = new Thread(new ParameterizedThreadStart((o) => {
                                        OkuyucuSorguluComport(o);
                                    }));
                                    ResponseEventThread.Start(device);

                                    KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Connected);
                                    TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                }
                                else
                                {
                                    TextEditWrite(device.Device.CihazTanimi + "Kart okuyucu bağlantısı açılamadı !");
                                }
                            }
                            catch (Exception ex)
                            {
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                                TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                            }
                        }
                    }
                    else if (device.Device.CihazModel == "Yotekv2sorgusuz")
                    {
                        if (device.serialPort != null)
                        {
                            try
                            {
                                // Timeouts are set before Open, so reads and writes on this port
                                // fail after one second instead of blocking.
                                device.serialPort.ReadTimeout = 1000;
                                device.serialPort.WriteTimeout = 1000;
                                device.serialPort.Open();

                                // SerialPort raises DataReceived on a secondary thread;
                                // QR_ResponseEvent gets this iteration's device through the
                                // lambda.
                                device.serialPort.DataReceived += (sender, e) => QR_ResponseEvent(sender, e, device);
                                device.IsConnected = true;
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Connected);
                                TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                            }
                            catch (Exception ex)
                            {
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                                TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                            }
                        }
                    }
                    else if (device.Device.CihazModel.Contains("88"))
                    {
                        if (device.serialPort != null)
                        {
                            try
                            {
                                Log.CalismaLogu("CihazModel 88", "ConnectDevice", uuId);
                                device.serialPort.Open();
                                Log.CalismaLogu("Cihaz connected", "ConnectDevice", uuId);

                                device.IsConnected = true;

                                Thread ResponseEventThread = new Thread(new ParameterizedThreadStart((o) => { OkuyucuSorguluComport(o); }));
                                ResponseEventThread.Start(device);

                                TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Connected);
                            }
                            catch (Exception ex)
                            {
                                Log.HataLoguYaz(JsonConvert.SerializeObject(ex), "ConnectDevice 88", "");
                                // A failure here also shows an error message naming the port,
                                // besides the text written to the box.
                                DisplayErrorMessage(device.Device.BaglantiPort + " bağlantısı yok kod:2");
                                TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                            }
                        }
                    }
                    else if (device.Device.CihazModel == "Yotek")
                    {
                        if (device.serialPort != null)
                        {
                            try
                            {
                                device.serialPort.Open();
                                device.IsConnected = true;

                                Thread ResponseEventThread = new Thread(new ParameterizedThreadStart((o) => { OkuyucuSorguluComport(o); }));
                                ResponseEventThread.Start(device);
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Connected);
                                TextEditWrite(device.Device.CihazTanimi + " Bağlandı ");
                            }
                            catch (Exception ex)
                            {
                                KapiListesineEkle(device.Device.CihazTanimi, (int)Expected.Disconnected);
                                DisplayErrorMessage(device.Device.BaglantiPort + " bağlantısı yok - kod:3");
                                TextEditWrite(device.Device.CihazTanimi + " " + ex.Message + Environment.NewLine);
                            }
                        }
                    }
                    else
                    {
                        // An unknown model is reported with its name and keeps the Disconnected
                        // state set above.
                        TextEditWrite(device.Device.CihazTanimi + " Tanımlı madde yok " + device.Device.CihazModel);
                    }
                }
            }
            else
            {
                // Reached when no configured device was active, or when every active entry failed
                // before being added.
                DisplayErrorMessage("Cihaz bağlantısı yok - kod:1");
            }

            tmrDeviceReconnect.Start();
        }

        /// <summary>
        /// DataReceived handler for Yotekv2sorgusuz ports. It reads the bytes already waiting,
        /// formats them, removes spaces and passes any result longer than four characters, other
        /// than "00000000", to ReadDeviceData. A closed port marks the matching ActiveDevice
        /// disconnected; exceptions are only logged.
        /// </summary>
        void QR_ResponseEvent(object sender, SerialDataReceivedEventArgs args, ActiveDevice _device)
        {
            if (sender == null)
            {
                Log.HataLoguYaz("QrResponseEvent sender null", "", "");
                return;
            }

            SerialPort _sender = sender as SerialPort;
            try
            {
                string response = "";
                if (_device.serialPort != null && _device.serialPort.IsOpen)
                {
                    // The buffer is sized before the 10 ms sleep, so bytes that arrive during the
                    // sleep are not taken now and stay in the port's input buffer.
                    int iBytesToRead = _device.serialPort.BytesToRead;
                    byte[] ibuffer = new byte[iBytesToRead];
                    Thread.Sleep(10);

                    _device.serialPort.Read(ibuffer, 0, iBytesToRead);
                    response = ByteArrayToString(ibuffer);

                    response = response.Replace(" ", string.Empty);
                    Console.WriteLine($"{DateTime.Now} response => {response}");

                    // Short replies and the all-zero eight-character reply are dropped.
                    if (!string.IsNullOrWhiteSpace(response) && response.Length > 4 && response != "00000000")
                    {
                        ReadDeviceData(response.Replace(" ", string.Empty), _device);
                    }
                }
                else
                {
                    TextEditWrite(_device.Device.CihazTanimi + " Bağlantısı yok - kod:5");
                    // The device is looked up again in ActiveDevices by its Device object, so the
                    // flag changes on the list entry whose Device equals this one.
                    ActiveDevice device = ActiveDevices.Where(t => t.Device.Equals(_device.Device)).FirstOrDefault();
                    if (device != null) device.IsConnected = false;
                }
            }
            catch (Exception ex)
            {
                Log.HataLoguYaz(JsonConvert.SerializeObject(ex), "Yotekv2_SorguluV2_Response", "");
            }
        }

        /// <summary>
        /// DataReceived handler for YotekKioskQR ports. ReadLine blocks this event thread until a
        /// full line arrives; replies longer than four characters are then passed on with spaces
        /// removed. Any exception from the read marks the entry with the same BaglantiPort as
        /// disconnected, and nothing is logged.
        /// </summary>
        void QR_ResponseEventv1(object sender, SerialDataReceivedEventArgs args, ActiveDevice device)
        {
            if (sender == null)
            {
                Log.HataLoguYaz("QrResponseEvent sender null", "", "");
                return;
            }

            SerialPort _sender = sender as SerialPort;
            try
            {
                string response = _sender.ReadLine();

                if (!string.IsNullOrWhiteSpace(response) && response.Length > 4)
                {
                    ReadDeviceData(response.Replace(" ", string.Empty), device);
                }

            }
            catch (Exception)
            {
                ActiveDevice connectionDevice = ActiveDevices.Where(t => t.Device.BaglantiPort == _sender.PortName).FirstOrDefault();
                if (connectionDevice != null)
                    connectionDevice.IsConnected = false;
            }
        }
        /// <summary>
        /// Read loop that runs on its own thread for a connected TCP device, passed in as an
        /// object. Each pass sleeps 30 ms; YotekTCPHex devices are read passively in 4-byte blocks,
        /// while other models are sent the byte 0x50 and their reply is collected. The loop stops
        /// when IsConnected goes false, or when a ping fails after the client reports itself
        /// disconnected.
        /// </summary>
        private void TCP_ResponseEvent(object sender)
        {
            try
            {
                if (sender == null)
                {
                    Log.HataLoguYaz("QrResponseEvent sender null", "", "");
                    return;
                }
                ActiveDevice device = sender as ActiveDevice;
                Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - TCP_ResponseEvent ", "", "");

                string responseData = "";
                StringBuilder builder = new StringBuilder();
                bool timedOut = false;
                // For non-hex models this is refreshed on every pass while connected, so the 5 s
                // check below counts from the last such pass.
                DateTime lastPingTime = DateTime.Now;

                while (device != null && device.tcpClient != null && device.IsConnected && !timedOut)
                {
                    Thread.Sleep(30);

                    if (device.tcpClient.Connected)
                    {
                        responseData = "";

                        if (device.Device.CihazModel == "YotekTCPHex")
                        {
                            Byte[] bytes = new Byte[4];

                            if (device.stream.DataAvailable)
                            {
                                Thread.Sleep(20);
                                // Read can return fewer than four bytes, and the rest of the new
                                // array stays zero. For example a read of 12 34 gives "12340000",
                                // and a full read of 12 34 AB CD gives "1234ABCD".
                                device.stream.Read(bytes, 0, bytes.Length);
                                responseData = BitConverter.ToString(bytes).Replace("-", "");
                            }
                            // Called on every pass of this branch, with an empty string when
                            // nothing was available.
                            ReadDeviceData(responseData, device);
                        }
                        else
                        {
                            lastPingTime = DateTime.Now;

                            Byte[] data = new byte[1] { 0x50 };
                            // This write sits outside the inner try, so a failure here goes to the
                            // outer catch, which restarts the loop on a new thread.
                            device.stream.Write(data, 0, data.Length);
                            bool wai = true, dataPacketRecived = false;

                            try
                            {


                                // The inner loop waits again only while replies keep coming; a
                                // quiet pass returns to the outer loop, its checks and the next
                                // poll.
                                while (wai)
                                { wai = false;
                                    Thread.Sleep(50);

                                    while (device != null && device.tcpClient != null && device.stream != null && device.stream.DataAvailable)
                                    {
                                        // Replies are read in chunks of up to 16 bytes and
                                        // appended until the stream has nothing more available, so
                                        // a reply split across packets is joined in builder.
                                        byte[] myReadBuffer = new byte[16];
                                        int count = device.stream.Read(myReadBuffer, 0, 16);

                                        // The ASCII decoder turns each byte above 0x7F into '?',
                                        // which is removed below together with NUL characters.
                                        Char[] charReceived = new Char[16];
                                        // Every byte the read returned is decoded.
                                        new ASCIIEncoding().GetDecoder().GetChars(myReadBuffer, 0, count, charReceived, 0);

                                        builder.Append(charReceived, 0, count);

                                        dataPacketRecived = true;
                                    }

                                    if (dataPacketRecived)
                                    {
                                        // Example: a buffer that decodes to "\0AB12345?" becomes
                                        // "AB12345", which has seven characters and is passed on.
                                        responseData = builder.ToString().Replace("\0", string.Empty).Replace("?", string.Empty).Trim();

                                        // The single & evaluates both tests; at least five
                                        // characters must remain after trimming.
                                        if (!string.IsNullOrWhiteSpace(responseData.ToString()) & responseData.Length > 4)
                                        {
                                            Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - ReadDeviceData - {responseData}", "", "");
                                            ReadDeviceData(responseData, device);
                                        }
                                        builder.Clear();
                                    }
                                    // The inner wait repeats only when this pass got data;
                                    // dataPacketRecived is reset for the next pass.
                                    wai = dataPacketRecived;
                                    dataPacketRecived = false;
                                }
                            }
                            catch(Exception ex)
                            {
                                // Read or decode errors in the inner wait are logged, and the
                                // outer loop goes on with its next pass.
                                Log.HataLoguYaz(JsonConvert.SerializeObject(ex), "TCP_ResponseEvent device.Read Exception YotekTCP", "");
                            }
                        }
                    }
                    else if (DateTime.Now > lastPingTime.AddSeconds(5))
                    {
                        Ping p = new Ping();
                        PingReply reply = p.Send(device.Device.BaglantiIp);
                        if (reply.Status != IPStatus.Success)
                        {
                            timedOut = true;

                            device.IsConnected = false;
                        }
                        else
                            lastPingTime = DateTime.Now;

                    }
                }
                // Only the failed ping sets timedOut, so this message marks that exit and not an
                // IsConnected change made elsewhere.
                if (timedOut)
                {
                    TextEditWrite("A timeout occured\n");
                    device.IsConnected = false;
                }
            }
            catch (Exception exe)
            {
                Log.HataLoguYaz(JsonConvert.SerializeObject(exe), "TCP_ResponseEvent device.Read Exception YotekTCPHex", "");
                // Restarting here re-enters the same loop after a failure, so reading keeps
                // serving the device instead of ending. The restart runs on a new thread, so a
                // device that keeps throwing does not nest calls.
                new Thread(TCP_ResponseEvent).Start(sender); //exception olsada read thread sonlanmıyordu bu değişiklikten sonra soluklandık :)
            }
        }

        /// <summary>
        /// Query loop for YotekTCPQuery devices. Every 250 ms it takes Lock_QR_Response, sends the
        /// byte 0x50, waits up to 0.5 s for the socket to become readable and receives at most five
        /// bytes. The hex form reaches ReadDeviceData only for exactly four bytes with no "FFFF" in
        /// it. An exception ends the loop and the thread, with no restart.
        /// </summary>
        private void TCP_ResponseEventQuery(object sender)
        {
            if (sender == null)
            {
                Log.HataLoguYaz("QrResponseEvent sender null", "", "");
                return;
            }
            ActiveDevice device = sender as ActiveDevice;
            Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - TCP_ResponseEvent ", "", "");
            StringBuilder builder = new StringBuilder();
            bool timedOut = false;
            DateTime lastPingTime = DateTime.Now;

            // Connected is checked once at the start; if it is false, the device is pinged once
            // instead of being read.
            if (device.tcpClient.Connected)
            {
                try
                {
                    builder.Clear();

                    lastPingTime = DateTime.Now;
                    while (device.tcpClient != null && device.tcpClient.Connected)
                    {
                        Thread.Sleep(250);
                        // Yotekv2_Sorgulu_ResponseEvent holds this same lock for its whole loop,
                        // so a pass here waits while that loop runs.
                        lock (Lock_QR_Response)
                        {
                            Byte[] data = new byte[1] { 0x50 };
                            device.tcpClient.Client.Send(data);
                            // Poll takes microseconds, so 500000 is 0.5 s. It also returns true
                            // when the peer has closed the connection; Receive then returns 0, the
                            // string is empty and the length test rejects it.
                            if (device.tcpClient.Client.Poll(500000, SelectMode.SelectRead))
                            {
                                byte[] bufs = new byte[5];
                                int rec = device.tcpClient.Client.Receive(bufs);
                                // Copies only the received bytes, so the hex string has two
                                // characters for each byte actually received.
                                byte[] ile = new byte[rec];
                                for (int x = 0; x < rec; x++)
                                {
                                    ile[x] = bufs[x];
                                }

                                string responseData = BitConverter.ToString(ile).Replace("-", "");

                                // Examples: 01 02 03 04 gives "01020304" and is accepted; 12 FF FF
                                // 34 gives "12FFFF34" and is rejected; five bytes give ten
                                // characters and are rejected. The "FFFF" test works on the text,
                                // so 1F FF F2 34, giving "1FFFF234", is rejected as well.
                                if (responseData.Length == 8 && !string.IsNullOrWhiteSpace(responseData) && !responseData.Contains("FFFF"))
                                {
                                    Log.CalismaLogu($"{device.Device.BaglantiIp} - {device.Device.Id}-{device.Device.CihazTanimi} - ReadDeviceData - {responseData}", "", "");
                                    ReadDeviceData(responseData, device);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.HataLoguYaz(JsonConvert.SerializeObject(ex), "TCP_ResponseEventQuery while Ex", "");
                }
            }
            else
            {
                Ping p = new Ping();
                PingReply reply = p.Send(device.Device.BaglantiIp);
                if (reply.Status != IPStatus.Success)
                {
                    timedOut = true;
                    device.IsConnected = false;
                }
                else
                    lastPingTime = DateTime.Now;

            }

            // Only the failed ping above sets timedOut; the stream and the client are then closed.
            if (timedOut)
            {
                TextEditWrite("A timeout occured\n");
                device.stream.Close();
                device.tcpClient.Close();
                device.IsConnected = false;
            }
        }
        #endregion


        /// <summary>
        /// Formats the first length bytes as two lowercase hex digits each, with no separators; for
        /// example {0x0A, 0xFF} with length 2 gives "0aff". length must not exceed bytes.Length, or
        /// indexing throws.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes, int length)
        {
            StringBuilder st = new StringBuilder(length * 2);

            for (int i = 0; i < length; i++)
            {
                st.AppendFormat("{0:x2}", bytes[i]);
            }

            return st.ToString();
        }
        /// <summary>
        /// Serial polling loop for a device passed as an object. It holds Lock_QR_Response for the
        /// whole loop, so no TCP_ResponseEventQuery pass can run until it returns. Every 500 ms it
        /// writes the byte 0x50 and reads whatever is already waiting; a reply longer than four
        /// characters goes to ReadDeviceData and is followed by an extra 1 s pause.
        /// </summary>
        private void Yotekv2_Sorgulu_ResponseEvent(object sender)
        {
            string responseData = "";
            lock (Lock_QR_Response)
            {
                if (sender == null)
                {
                    Log.HataLoguYaz("QrResponseEvent sender null", "", "");
                    return;
                }

                ActiveDevice device = sender as ActiveDevice;
                StringBuilder builder = new StringBuilder();

                bool timedOut = false;
                DateTime lastPingTime = DateTime.Now;

                while (device.IsConnected && !timedOut)
                {
                    Thread.Sleep(500);
                    Log.CalismaLogu($"1", "Yotekv2_Sorgulu", "");
                    responseData = "";

                    if (device.serialPort != null && device.serialPort.IsOpen)
                    {
                        Log.CalismaLogu($"1.1", "Yotekv2_Sorgulu", "");
                        Byte[] data = new byte[1] { 0x50 };
                        device.serialPort.Write(data, 0, data.Length);
                        Log.CalismaLogu($"1.2", "Yotekv2_Sorgulu", "");
                        // BytesToRead is taken right after the write, so only bytes already
                        // received are read, and these can belong to an earlier reply; zero bytes
                        // gives an empty buffer.
                        int iBytesToRead = device.serialPort.BytesToRead;
                        Log.CalismaLogu($"1.3", "Yotekv2_Sorgulu", "");
                        byte[] ibuffer = new byte[iBytesToRead];

                        device.serialPort.Read(ibuffer, 0, iBytesToRead);

                        Log.CalismaLogu($"1.4", "Yotekv2_Sorgulu", "");

                        responseData = ByteArrayToString(ibuffer);

                        Log.CalismaLogu("1.5 " + responseData, "Yotekv2_Sorgulu", "");
                        // DoEvents processes pending window messages on the calling thread between
                        // steps.
                        System.Windows.Forms.Application.DoEvents();

                        if (!string.IsNullOrWhiteSpace(responseData) & responseData.Length > 4)
                        {
                            Log.CalismaLogu("1.6", "Yotekv2_Sorgulu " + responseData, "");
                            ReadDeviceData(responseData.Replace(" ", string.Empty), device);
                            Log.CalismaLogu("2", "Yotekv2_Sorgulu", "");
                            System.Windows.Forms.Application.DoEvents();
                            Thread.Sleep(1000);
                        }
                    }
                    else TextEditWrite(device.Device.CihazTanimi + " Bağlantısı yok - Kod:4");
                }

                if (timedOut)
                {
                    Log.CalismaLogu("3", "Yotekv2_Sorgulu", "");

                    TextEditWrite(device.Device.CihazTanimi + " A timeout occured\n");
                    device.IsConnected = false;
                    Log.CalismaLogu("3.1", "Yotekv2_Sorgulu", "");
                }
            }
        }
    }
}
