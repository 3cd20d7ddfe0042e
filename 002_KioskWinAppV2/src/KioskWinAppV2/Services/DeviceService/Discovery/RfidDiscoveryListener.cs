/*
 * Keeps one UDP socket bound to the discovery port and turns incoming datagrams into events. Start
 * binds the socket and launches ListenLoopAsync without awaiting it. The loop reads until it is
 * cancelled or until its socket is no longer the current one, and routes each message to
 * DeviceDiscovered, SetAckReceived or RawMessage. Stop and the loop's finally block both clear
 * _udpClient and _cts, so IsListening becomes false whichever ends first, and the next Start opens
 * a fresh socket. SendSearch starts the listener on demand so that replies to its broadcast are
 * caught.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace KioskWinAppV2.Services.DeviceService.Discovery
{
    public sealed class RfidDiscoveryListener : IDisposable
    {
        /// <summary>
        /// Also serves as the listening flag. It is set only after a successful bind, and the loop
        /// compares against it to tell whether it still owns the socket.
        /// </summary>
        private UdpClient? _udpClient;
        private CancellationTokenSource? _cts;

        public event Action<RfidDeviceInfo>? DeviceDiscovered;
        public event Action<string, string>? SetAckReceived;
        public event Action<string, string>? RawMessage;
        public event Action<string>? LogMessage;

        public bool IsListening => _udpClient != null;

        public bool Start()
        {
            // A repeat call while listening reports success without doing anything, which lets
            // SendSearch call Start every time.
            if (_udpClient != null) return true;
            _cts = new CancellationTokenSource();
            UdpClient? udp = null;
            try
            {
                udp = new UdpClient();
                udp.EnableBroadcast = true;
                // ReuseAddress lets other sockets that also set it, such as the short-lived ones
                // RfidNetworkConfigurator opens on the same port, bind while this listener runs.
                udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                udp.Client.Bind(new IPEndPoint(IPAddress.Any, RfidNetworkConfigurator.UdpPort));
                _udpClient = udp;
                LogMessage?.Invoke($"UDP dinleme başlatıldı (Port: {RfidNetworkConfigurator.UdpPort}).");
                // The task is discarded on purpose, because the loop's own catch blocks log its
                // errors.
                _ = ListenLoopAsync(_cts.Token);
                return true;
            }
            catch (Exception ex)
            {
                LogMessage?.Invoke($"UDP başlatma hatası: {ex.Message}");
                // The socket that could not be bound is closed here; it was never stored.
                udp?.Close();
                _udpClient = null;
                _cts = null;
                return false;
            }
        }

        public void Stop()
        {
            if (_udpClient == null) return;
            // ReceiveAsync here takes no token, so cancelling alone does not end a pending
            // receive. Closing the socket is what ends it, and the resulting exception lands in
            // the loop's catch blocks.
            try { _cts?.Cancel(); _udpClient.Close(); } catch { }
            _udpClient = null;
            _cts = null;
            LogMessage?.Invoke("UDP dinleme durduruldu.");
        }

        public bool SendSearch(string? targetMac = null)
        {
            if (!Start() || _udpClient == null)
            {
                LogMessage?.Invoke("Arama gönderilemedi: UDP dinleme başlatılamadı.");
                return false;
            }
            try
            {
                RfidNetworkConfigurator.SendSearch(_udpClient, targetMac);
                // The MAC is normalized again only to pick the log text. A targetMac with no hex
                // digits counts as a plain broadcast search.
                LogMessage?.Invoke(string.IsNullOrEmpty(RfidNetworkConfigurator.NormalizeMac(targetMac))
                    ? "-> SOLVEREN_SEARCH yayınlandı."
                    : $"-> SOLVEREN_SEARCH yayınlandı (MAC {RfidNetworkConfigurator.NormalizeMac(targetMac)}).");
                return true;
            }
            catch (Exception ex)
            {
                LogMessage?.Invoke($"Arama gönderilemedi: {ex.Message}");
                return false;
            }
        }

        private static bool IsOwnBroadcast(string message)
        {
            // The socket listens on the broadcast port, so it can receive the commands this host
            // sends itself. These prefixes keep those echoes out of RawMessage.
            return message.StartsWith("SOLVEREN_SEARCH", StringComparison.OrdinalIgnoreCase)
                || message.StartsWith("SOLVEREN_SET|", StringComparison.OrdinalIgnoreCase)
                || message.StartsWith("SOLVEREN_RESET", StringComparison.OrdinalIgnoreCase);
        }

        private async Task ListenLoopAsync(CancellationToken ct)
        {
            // Captures the socket this run owns. If Stop and a new Start happen in between, this
            // older loop exits instead of reading from the new socket.
            var udp = _udpClient;
            try
            {
                while (!ct.IsCancellationRequested && ReferenceEquals(_udpClient, udp) && udp != null)
                {
                    var result = await udp.ReceiveAsync();
                    var message = Encoding.ASCII.GetString(result.Buffer).Trim();
                    var remote = result.RemoteEndPoint.Address.ToString();

                    // Acknowledgement prefix is checked after INFO; "SOLVEREN_SETACK" does not
                    // start with "SOLVEREN_INFO", so the order only matters for future prefixes
                    // sharing a stem.
                    if (message.StartsWith("SOLVEREN_INFO", StringComparison.OrdinalIgnoreCase)
                        || message.StartsWith("RFID_DEVICE:", StringComparison.OrdinalIgnoreCase))
                    {
                        var info = RfidNetworkConfigurator.ParseDiscoveryMessage(message, result.RemoteEndPoint.Address);
                        if (info != null) DeviceDiscovered?.Invoke(info);
                    }
                    else if (message.StartsWith("SOLVEREN_SETACK", StringComparison.OrdinalIgnoreCase))
                    {
                        var f = RfidNetworkConfigurator.ParseFields(message);
                        var mac = RfidNetworkConfigurator.GetField(f, "mac", "");
                        var ackResult = RfidNetworkConfigurator.GetField(f, "result", "?");
                        SetAckReceived?.Invoke(mac, ackResult);
                    }
                    else if (!IsOwnBroadcast(message))
                    {
                        RawMessage?.Invoke(message, remote);
                    }
                }
            }
            catch (ObjectDisposedException) { /* normal stop */ }
            catch (OperationCanceledException) { /* normal stop */ }
            catch (Exception ex)
            {
                LogMessage?.Invoke($"UDP hata: {ex.Message}");
            }
            finally
            {
                try { udp?.Close(); } catch { }
                // Shared state is cleared only if no newer Start has replaced the socket, so an
                // old loop that ends late cannot switch off a new listener.
                if (ReferenceEquals(_udpClient, udp))
                {
                    _udpClient = null;
                    _cts = null;
                }
            }
        }

        public void Dispose()
        {
            Stop();
            _cts?.Dispose();
        }
    }
}
