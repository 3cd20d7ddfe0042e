using System.ComponentModel;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using KioskWinAppV2.Models;
using KioskWinAppV2.Services.DeviceService.Abstract;
using KioskWinAppV2.Services.DeviceService.Discovery;
using KioskWinAppV2.Utils;
using Serilog;
using ErrorEventArgs = KioskWinAppV2.Services.DeviceService.Abstract.ErrorEventArgs;

namespace KioskWinAppV2.Services.DeviceService
{
    /// <summary>
    /// The link to one reader. A "Network (TCP/IP)" reader is a TCP connection to
    /// BaglantiIp:BaglantiIpPort; a serial reader is BaglantiPort at Baudrate, the acs models
    /// through PRILEREN's ReaderManager. The reader sends each card number as ASCII text (a
    /// 16-byte chunk padded with NUL); text that starts with CFG| or SOLVEREN_INFO| is a config
    /// reply. Commands: 0x40 relay on, 0x41 relay off, 0x42 lo hi relay pulse (ms), 0x71 n beep.
    /// After a drop it connects again by itself every few seconds until Disconnect.
    /// </summary>
    public class ReaderBaseService : IReaderConnectionService, IDisposable
    {
        public const string NetworkConnection = "Network (TCP/IP)";
        private const int RetryMs = 3000;
        private const int WatchMs = 5000;
        private const int KeepAliveSeconds = 30;

        private readonly ISynchronizeInvoke _owner;
        private readonly object _sendLock = new object();
        private volatile bool _stopped = true;
        private Socket _socket;
        private SerialPort _port;
        private PRILEREN.ReaderManager _manager;
        private RfidDiscoveryListener _listener;

        public ReaderBaseService(ReaderDevice reader, ISynchronizeInvoke owner)
        {
            this.reader = reader;
            _owner = owner;
        }

        public ReaderDevice reader { get; }
        public bool IsConnected { get; set; }

        public event EventHandler<CardReadEventArgs> OnCardRead;
        public event EventHandler OnDoorOpen;
        public event EventHandler OnDoorClose;
        public event EventHandler<ErrorEventArgs> OnError;
        public event EventHandler OnConnected;
        public event EventHandler OnDisconnected;
        public event EventHandler OnReconnect;
        public event EventHandler<UpdateReaderEventArgs> OnReaderUpdate;

        private bool IsNetwork => reader.BaglantiSekli == NetworkConnection;
        private bool IsAcs => reader.CihazModel == "acs" || reader.CihazModel == "acs_ekran";
        /// <summary>
        /// Run also stops once the owning Control is disposed, even without Disconnect.
        /// </summary>
        private bool OwnerGone => _owner is Control control && control.IsDisposed;

        /// <summary>
        /// Starts connecting on a thread of its own and returns at once.
        /// </summary>
        public void Connect()
        {
            // A no-op while a run is active; _stopped starts true, so the first call always starts
            // one.
            if (!_stopped)
                return;
            _stopped = false;
            if (IsNetwork)
            {
                _listener = new RfidDiscoveryListener();
                _listener.DeviceDiscovered += Discovered;
                _listener.Start();
            }
            new Thread(Run) { IsBackground = true, Name = "Reader " + reader.CihazTanimi }.Start();
        }

        public void Disconnect()
        {
            // Set before Drop, so the Run loop, woken by the closed link, stops instead of
            // connecting again.
            _stopped = true;
            _listener?.Dispose();
            _listener = null;
            Drop();
        }

        public void Dispose() => Disconnect();

        private void Run()
        {
            bool first = true;
            while (!_stopped && !OwnerGone)
            {
                if (!first)
                {
                    // The first attempt starts at once; later ones wait RetryMs, and only those
                    // raise OnReconnect.
                    Thread.Sleep(RetryMs);
                    if (_stopped || OwnerGone)
                        break;
                    OnReconnect?.Invoke(this, EventArgs.Empty);
                }
                first = false;
                try
                {
                    if (IsNetwork)
                        RunNetwork();
                    else
                        RunSerial();
                }
                catch (Exception ex)
                {
                    Log.Warning("Reader {CihazTanimi}: {Message}", reader.CihazTanimi, ex.Message);
                    OnError?.Invoke(this, new ErrorEventArgs { ErrorMessage = ex.Message });
                }
                // OnDisconnected fires only if Connected ran, so a failed connect attempt raises
                // OnError but not OnDisconnected.
                if (IsConnected)
                {
                    IsConnected = false;
                    OnDisconnected?.Invoke(this, EventArgs.Empty);
                }
                Drop();
            }
        }

        private void Connected()
        {
            IsConnected = true;
            OnConnected?.Invoke(this, EventArgs.Empty);
        }

        private void RunNetwork()
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socket = socket;
            var timeout = reader.BaglantiTimeOut > 0 ? reader.BaglantiTimeOut : 3000;
            // A BaglantiTimeOut of 0 or less falls back to 3000 ms.
            socket.ConnectAsync(reader.BaglantiIp, reader.BaglantiIpPort).TimeoutAfter(TimeSpan.FromMilliseconds(timeout)).GetAwaiter().GetResult();
            socket.KeepAlive(KeepAliveSeconds);
            // Receive wakes every WatchMs when the reader is quiet, so the loop can check _stopped
            // and whether the link still holds.
            socket.ReceiveTimeout = WatchMs;
            Connected();
            var buffer = new byte[256];
            while (!_stopped)
            {
                int count;
                try
                {
                    count = socket.Receive(buffer);
                }
                catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.WouldBlock)
                {
                    // Quiet for a while: the link is checked and kept while it holds.
                    if (socket.IsConnected())
                        continue;
                    break;
                }
                // 0 bytes means the reader closed the connection.
                if (count == 0)
                    break;
                Received(Encoding.ASCII.GetString(buffer, 0, count));
            }
        }

        private void RunSerial()
        {
            if (IsAcs)
            {
                var manager = new PRILEREN.ReaderManager();
                manager.OnReceviceText += (r, id, text) => Received(text);
                if (!manager.OpenPort(reader.BaglantiPort, reader.Baudrate))
                    throw new IOException(reader.BaglantiPort + " açılamadı");
                _manager = manager;
                if (reader.CihazModel == "acs_ekran")
                    manager.Readers[reader.BaglantiPort]?.SendData(150, 10, "", out _, 500);
                Connected();
                // The acs link raises Received from its own events; this thread only polls
                // readiness every 500 ms.
                while (!_stopped && manager.IsReady)
                    Thread.Sleep(500);
                return;
            }
            // ReadTimeout makes Read return every second, so the loop sees _stopped; the timeouts
            // are ignored.
            var port = new SerialPort(reader.BaglantiPort, reader.Baudrate, Parity.None, 8, StopBits.One) { ReadTimeout = 1000 };
            port.Open();
            _port = port;
            Connected();
            var buffer = new byte[256];
            while (!_stopped && port.IsOpen)
            {
                try
                {
                    var count = port.Read(buffer, 0, buffer.Length);
                    Received(Encoding.ASCII.GetString(buffer, 0, count));
                }
                catch (TimeoutException) { }
            }
        }

        private void Received(string text)
        {
            var cards = ParseReceived(text, out var config);
            foreach (var card in cards)
            {
                // Only models whose name starts with "88" get their card number normalized.
                var number = reader.CihazModel?.StartsWith("88") == true ? Usb88CardNumber.Normalize(card) : card;
                OnCardRead?.Invoke(this, new CardReadEventArgs { CardNumber = number });
            }
            if (config != null)
                Log.Information("Reader {CihazTanimi} config: {Config}", reader.CihazTanimi, config);
        }

        /// <summary>
        /// Splits what a reader sent into card numbers (NUL- or line-separated ASCII, '?' and
        /// padding dropped); a config reply (CFG|... or SOLVEREN_INFO|...) is handed out whole.
        /// </summary>
        public static List<string> ParseReceived(string text, out string config)
        {
            config = null;
            // The reply check uses the trimmed text, and ERR replies are also handed out as
            // config, not as cards.
            var trimmed = text.Trim('\0', ' ', '\r', '\n');
            if (trimmed.StartsWith("CFG|", StringComparison.OrdinalIgnoreCase) || trimmed.StartsWith("SOLVEREN_INFO|", StringComparison.OrdinalIgnoreCase)
                || trimmed.StartsWith("ERR", StringComparison.OrdinalIgnoreCase))
            {
                config = trimmed;
                return new List<string>();
            }
            // Pieces of 4 characters or fewer are dropped: "12345678\0\0\0\0\0\0\0\0" gives
            // "12345678", and "??\r\n" gives nothing.
            return text.Replace("?", "").Split(new[] { '\0', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.Trim()).Where(t => t.Length > 4).ToList();
        }

        /// <summary>
        /// Discovery reports this reader (by its MAC in CihazId, else by its id) at another
        /// address: the reader is handed on with the new address and the link moves there.
        /// </summary>
        private void Discovered(RfidDeviceInfo info)
        {
            var mac = RfidNetworkConfigurator.NormalizeMac(reader.CihazId);
            // A 12-character normalized CihazId is compared with the MAC; otherwise the reader is
            // matched by its id.
            bool same = mac.Length == 12 ? mac == info.MacAddress : info.Id == reader.Id.ToString();
            if (!same || string.IsNullOrEmpty(info.IpAddress) || info.IpAddress == reader.BaglantiIp)
                return;
            // The JSON round trip hands listeners a separate object, so changes they make do not
            // reach this reader.
            var moved = Newtonsoft.Json.JsonConvert.DeserializeObject<ReaderDevice>(Newtonsoft.Json.JsonConvert.SerializeObject(reader));
            moved.BaglantiIp = info.IpAddress;
            OnReaderUpdate?.Invoke(this, new UpdateReaderEventArgs { Reader = moved });
            reader.BaglantiIp = info.IpAddress;
            // Closing the socket ends RunNetwork; Run then retries after RetryMs with the updated
            // BaglantiIp.
            Drop();
        }

        private void Drop()
        {
            try { _socket?.Close(); } catch (ObjectDisposedException) { }
            try { _port?.Close(); } catch (IOException) { }
            _manager?.Close();
            _socket = null;
            _port = null;
            _manager = null;
        }

        private bool Send(params byte[] command)
        {
            try
            {
                lock (_sendLock)
                {
                    // The lock keeps commands from different threads from interleaving. The socket
                    // is tried first, then the serial port, then the acs manager.
                    if (_socket != null && IsConnected)
                        _socket.Send(command);
                    else if (_port != null && _port.IsOpen)
                        _port.Write(command, 0, command.Length);
                    else if (_manager?.Readers.Count > 0)
                        return _manager.Readers[0].SendData(150, command[0], new string(command.Skip(1).Select(b => (char)b).ToArray()), out _, 500);
                    else
                        return false;
                }
                return true;
            }
            catch (Exception ex) when (ex is SocketException || ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                OnError?.Invoke(this, new ErrorEventArgs { ErrorMessage = ex.Message });
                return false;
            }
        }

        public bool OpenDoor(byte widgedId = 0)
        {
            if (!Send(0x40))
                return false;
            OnDoorOpen?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool CloseDoor(byte widgedId = 0)
        {
            if (!Send(0x41))
                return false;
            OnDoorClose?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// With OkuyucuUzerindeRoleSuresiniBeklet the reader times the relay itself (one pulse
        /// command); otherwise the kiosk opens, waits and closes.
        /// </summary>
        public bool DoorOpenAndClose(int miliSecond = 150, byte widgedId = 0)
        {
            if (reader.OkuyucuUzerindeRoleSuresiniBeklet)
                return Pulse(miliSecond);
            if (!OpenDoor(widgedId))
                return false;
            Thread.Sleep(miliSecond);
            return CloseDoor(widgedId);
        }

        public async Task<bool> DoorOpenAndCloseAsync(int miliSecond = 150, byte widgedId = 0)
        {
            if (reader.OkuyucuUzerindeRoleSuresiniBeklet)
                return Pulse(miliSecond);
            if (!OpenDoor(widgedId))
                return false;
            await Task.Delay(miliSecond);
            return CloseDoor(widgedId);
        }

        private bool Pulse(int miliSecond)
        {
            // Clamped to 1..65535 and sent low byte first: 1000 ms gives 0xE8 0x03, 70000 gives
            // 0xFF 0xFF, and 0 or a negative value gives 0x01 0x00.
            var ms = (ushort)Math.Max(1, Math.Min(ushort.MaxValue, miliSecond));
            if (!Send(0x42, (byte)(ms & 0xFF), (byte)(ms >> 8)))
                return false;
            OnDoorOpen?.Invoke(this, EventArgs.Empty);
            // The reader closes the relay by itself, so the close event is raised after the same
            // delay on a pool thread rather than from a reader reply.
            _ = Task.Delay(ms).ContinueWith(_ => OnDoorClose?.Invoke(this, EventArgs.Empty));
            return true;
        }

        /// <summary>
        /// Beeps replayCount times, when the reader's beep is on (BipActive).
        /// </summary>
        public void PlaySound(byte replayCount = 1, byte widgedId = 0)
        {
            if (reader.BipActive)
                Send(0x71, replayCount);
        }
    }
}
