/*
 * Builds, sends and parses the text commands of a UDP broadcast protocol and a byte-prefixed TCP
 * protocol that locate devices and change their network settings. UDP messages are a command word
 * followed by '|'-separated key=value fields. ParseFields and GetField read these fields, and
 * NormalizeMac reduces MAC text to bare uppercase hex for matching. DiscoverAsync and
 * SendUdpAndWaitAckAsync each open a temporary socket on UdpPort, broadcast through SendBroadcast,
 * and read replies until a deadline. The TCP methods put a one-byte code before an ASCII payload,
 * send it to TcpPort and return the single text reply.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace KioskWinAppV2.Services.DeviceService.Discovery
{
    /// <summary>
    /// SOLVEREN_* protokolü ile RFID cihaz keşfi ve ağ yapılandırması.
    /// </summary>
    public static class RfidNetworkConfigurator
    {
        /// <summary>
        /// The listener and every UDP command socket here bind this port, and broadcasts are sent
        /// to it, so device replies are read from it as well.
        /// </summary>
        public const int UdpPort = 55550;
        public const int TcpPort = 55555;

        /// <summary>
        /// Splits the whole message on '|'. For example, "SOLVEREN_SETACK|MAC=aa|result=ok" yields
        /// {MAC: aa, result: ok}. Keys compare case-insensitively, so GetField(f, "mac") still
        /// finds "aa".
        /// </summary>
        public static Dictionary<string, string> ParseFields(string message)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(message)) return fields;

            foreach (var part in message.Split('|'))
            {
                int eq = part.IndexOf('=');
                // eq <= 0 skips parts with no '=' and parts starting with '=', so the leading
                // "SOLVEREN_SETACK" token is ignored. A repeated key keeps its last value.
                if (eq <= 0) continue;
                var key = part.Substring(0, eq).Trim();
                var value = part.Substring(eq + 1).Trim();
                // A key made only of spaces, as in " =x", trims to empty and is dropped.
                if (key.Length > 0) fields[key] = value;
            }
            return fields;
        }

        /// <summary>
        /// The default is used only when the key is absent (or fields is null). A present but empty
        /// value such as "mac=" returns "".
        /// </summary>
        public static string GetField(Dictionary<string, string> fields, string key, string def = "")
            => fields != null && fields.TryGetValue(key, out var v) ? v : def;

        /// <summary>MAC'i 12 hex haneli büyük harfe çevirir ('-' veya ':' gelirse temizler).</summary>
        public static string NormalizeMac(string? mac)
        {
            // Every character that is not 0-9, a-f or A-F is dropped. "aa:bb-cc:dd:ee:ff" becomes
            // "AABBCCDDEEFF". Input longer than 12 hex digits is cut to the first 12, and shorter
            // input stays short, so "12:34" becomes "1234".
            if (string.IsNullOrEmpty(mac)) return "";
            var sb = new StringBuilder(12);
            foreach (var ch in mac)
                if (Uri.IsHexDigit(ch)) sb.Append(char.ToUpperInvariant(ch));
            var result = sb.ToString();
            return result.Length > 12 ? result.Substring(0, 12) : result;
        }

        /// <summary>SOLVEREN_SEARCH yayınlar, cihaz INFO cevaplarını toplar.</summary>
        public static async Task<List<RfidDeviceInfo>> DiscoverAsync(int listenMs = 5000, CancellationToken cancellationToken = default)
        {
            // Entries are keyed by MAC when the reply has one, and otherwise by IP address (see
            // MergeDevice).
            var devices = new Dictionary<string, RfidDeviceInfo>(StringComparer.OrdinalIgnoreCase);

            using var udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.EnableBroadcast = true;
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, UdpPort));

            SendBroadcast(udp, Encoding.ASCII.GetBytes("SOLVEREN_SEARCH"));

            var endTime = DateTime.UtcNow.AddMilliseconds(listenMs);
            Task<UdpReceiveResult>? receiveTask = null;
            // receiveTask survives across passes. Only a completed receive is replaced.
            while (DateTime.UtcNow < endTime && !cancellationToken.IsCancellationRequested)
            {
                // A receive still pending after a poll is awaited again, so the reply it gets is
                // not lost to a receive nobody reads.
                receiveTask ??= udp.ReceiveAsync();
                // The floor of 1 ms keeps Task.Delay from getting zero or a negative value,
                // because -1 would mean wait forever.
                var remainMs = (int)Math.Max(1, (endTime - DateTime.UtcNow).TotalMilliseconds);
                // Polling every 500 ms lets cancellation be noticed.
                var pollTask = Task.Delay(Math.Min(500, remainMs), cancellationToken);

                // When the token is cancelled, pollTask completes as cancelled. WhenAny does not
                // throw for that, so the loop re-checks its condition and returns what it has
                // gathered.
                if (await Task.WhenAny(receiveTask, pollTask) != receiveTask)
                    continue;

                var received = receiveTask;
                receiveTask = null;
                UdpReceiveResult result;
                // A faulted receive is skipped. receiveTask is already null, so the next pass
                // starts a new one.
                try { result = received.Result; }
                catch { continue; }

                var message = Encoding.ASCII.GetString(result.Buffer).Trim();
                // Anything that is not an INFO or RFID_DEVICE reply, including an echo of the
                // search itself, parses to null and MergeDevice ignores it.
                var info = ParseDiscoveryMessage(message, result.RemoteEndPoint.Address);
                MergeDevice(devices, info);
            }

            // The socket is disposed on return, which also ends a receive left pending when the
            // deadline passed.
            return new List<RfidDeviceInfo>(devices.Values);
        }

        /// <summary>
        /// SOLVEREN_SEARCH yayınlar. targetMac verilirse mesaja mac alanı eklenir.
        /// </summary>
        public static void SendSearch(UdpClient udp, string? targetMac = null)
        {
            // A null socket is ignored silently and nothing is sent.
            if (udp == null) return;
            var payload = "SOLVEREN_SEARCH";
            var mac = NormalizeMac(targetMac);
            // For example, targetMac "aa-bb-cc-dd-ee-ff" sends "SOLVEREN_SEARCH|mac=AABBCCDDEEFF".
            // Without a usable MAC the bare word is broadcast.
            if (!string.IsNullOrEmpty(mac)) payload += "|mac=" + mac;
            SendBroadcast(udp, Encoding.ASCII.GetBytes(payload));
        }

        public static RfidDeviceInfo? ParseDeviceInfo(string raw)
        {
            if (string.IsNullOrWhiteSpace(raw)) return null;
            var cleaned = raw.Trim().TrimEnd('\r', '\n').Trim();
            int pipe = cleaned.IndexOf('|');
            // Rejects text that has no '|' or that starts with one. The prefix must then equal
            // SOLVEREN_INFO or CFG exactly, so "SOLVEREN_INFOX|..." returns null.
            if (pipe <= 0) return null;

            var prefix = cleaned.Substring(0, pipe);
            if (!prefix.Equals("SOLVEREN_INFO", StringComparison.OrdinalIgnoreCase)
                && !prefix.Equals("CFG", StringComparison.OrdinalIgnoreCase))
                return null;

            var fields = ParseFields(cleaned.Substring(pipe + 1));

            // A missing or non-numeric hb leaves HeartbeatSec at 0.
            int.TryParse(GetField(fields, "hb", ""), out int hb);

            // Example: "SOLVEREN_INFO|mac=aa:bb:cc:dd:ee:ff|dhcp=1|hb=30" gives MacAddress
            // "AABBCCDDEEFF", Mode "DHCP" and HeartbeatSec 30. Any dhcp value other than exactly
            // "1", including a missing one, gives "STATIC".
            var info = new RfidDeviceInfo
            {
                MacAddress = NormalizeMac(GetField(fields, "mac", "")),
                IpAddress = GetField(fields, "ip", ""),
                Subnet = GetField(fields, "sn", ""),
                Gateway = GetField(fields, "gw", ""),
                Dns = GetField(fields, "dns", ""),
                Dns2 = GetField(fields, "dns2", ""),
                Mode = GetField(fields, "dhcp", "") == "1" ? "DHCP" : "STATIC",
                Active = GetField(fields, "active", ""),
                DeviceName = GetField(fields, "name", ""),
                Id = GetField(fields, "id", ""),
                Version = GetField(fields, "ver", ""),
                Model = GetField(fields, "model", ""),
                HeartbeatSec = hb
            };
            return info;
        }

        public static RfidDeviceInfo? ParseDiscoveryMessage(string message, IPAddress remote)
        {
            if (string.IsNullOrEmpty(message)) return null;

            if (message.StartsWith("SOLVEREN_INFO", StringComparison.OrdinalIgnoreCase))
            {
                var info = ParseDeviceInfo(message);
                // If the device left ip empty, the sender's address takes its place.
                if (info != null && string.IsNullOrEmpty(info.IpAddress))
                    info.IpAddress = remote?.ToString() ?? "";
                return info;
            }

            // RFID_DEVICE:name:ip biçimi
            if (message.StartsWith("RFID_DEVICE:", StringComparison.OrdinalIgnoreCase))
            {
                var parts = message.Split(':');
                return new RfidDeviceInfo
                {
                    DeviceName = parts.Length > 1 ? parts[1] : "",
                    IpAddress = parts.Length > 2 ? parts[2] : remote?.ToString() ?? ""
                };
            }

            return null;
        }

        private static void MergeDevice(Dictionary<string, RfidDeviceInfo> devices, RfidDeviceInfo? info)
        {
            if (info == null) return;

            // MAC biliniyorsa MAC ile tutulan kaydı yenile (IP değişmiş olsa bile)
            if (!string.IsNullOrEmpty(info.MacAddress))
            {
                // If a MAC-less entry was stored earlier under the same IP, it is removed, so a
                // device that answered in both formats appears once.
                if (!string.IsNullOrEmpty(info.IpAddress) && devices.TryGetValue(info.IpAddress, out var byIp) && string.IsNullOrEmpty(byIp.MacAddress))
                    devices.Remove(info.IpAddress);
                // A later reply with the same MAC overwrites the earlier one.
                devices[info.MacAddress] = info;
                return;
            }

            // MAC yoksa aynı IP üzerinde MAC'li bir kayıt varsa dokunma
            foreach (var existing in devices.Values)
            {
                // A MAC-less reply is dropped when an entry with a MAC already has that IP.
                if (!string.IsNullOrEmpty(existing.MacAddress) && existing.IpAddress == info.IpAddress)
                    return;
            }
            // Only the first MAC-less reply per IP is kept, and one with an empty IP is never
            // stored.
            if (!string.IsNullOrEmpty(info.IpAddress) && !devices.ContainsKey(info.IpAddress))
                devices[info.IpAddress] = info;
        }

        public static Task<string> SetStaticViaUdpAsync(
            string targetMac, string ip, string subnet, string gateway,
            string dns1, string dns2, string deviceName, string id,
            string configKey = "", int waitAckMs = 4000)
        {
            // An empty MAC after normalization makes SendUdpAndWaitAckAsync accept the first
            // acknowledgement from any device.
            var mac = NormalizeMac(targetMac);
            if (string.IsNullOrWhiteSpace(dns2)) dns2 = "0.0.0.0";
            var sb = new StringBuilder();
            sb.Append("SOLVEREN_SET|mac=").Append(mac);
            sb.Append("|dhcp=0");
            sb.Append("|ip=").Append(SafeText(ip));
            sb.Append("|sn=").Append(SafeText(subnet));
            sb.Append("|gw=").Append(SafeText(gateway));
            sb.Append("|dns=").Append(SafeText(dns1));
            sb.Append("|dns2=").Append(SafeText(dns2));
            sb.Append("|name=").Append(SafeText(deviceName));
            // NormalizeId turns a blank id into "0".
            sb.Append("|id=").Append(SafeText(NormalizeId(id)));
            AppendKey(sb, configKey);
            return SendUdpAndWaitAckAsync(sb.ToString(), mac, waitAckMs);
        }

        public static Task<string> SetDhcpViaUdpAsync(
            string targetMac, string deviceName, string id,
            string configKey = "", int waitAckMs = 4000)
        {
            var mac = NormalizeMac(targetMac);
            var sb = new StringBuilder();
            sb.Append("SOLVEREN_SET|mac=").Append(mac);
            // Only name, id and key go along with dhcp=1. No address fields are sent.
            sb.Append("|dhcp=1");
            sb.Append("|name=").Append(SafeText(deviceName));
            sb.Append("|id=").Append(SafeText(NormalizeId(id)));
            AppendKey(sb, configKey);
            return SendUdpAndWaitAckAsync(sb.ToString(), mac, waitAckMs);
        }

        public static Task<string> ResetViaUdpAsync(string targetMac, string configKey = "", int waitAckMs = 4000)
        {
            var mac = NormalizeMac(targetMac);
            var sb = new StringBuilder();
            // The key field is added only when configKey is not blank.
            sb.Append("SOLVEREN_RESET|mac=").Append(mac);
            AppendKey(sb, configKey);
            return SendUdpAndWaitAckAsync(sb.ToString(), mac, waitAckMs);
        }

        /// <summary>Yapılandırma komutu yayınlar, hedeften SOLVEREN_SETACK bekler.</summary>
        private static async Task<string> SendUdpAndWaitAckAsync(string message, string targetMac, int waitAckMs)
        {
            var data = Encoding.ASCII.GetBytes(message);
            using var udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.EnableBroadcast = true;
            // Binding the shared port with ReuseAddress lets this socket sit beside a running
            // listener.
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, UdpPort));

            SendBroadcast(udp, data);

            var endTime = DateTime.UtcNow.AddMilliseconds(waitAckMs);
            while (DateTime.UtcNow < endTime)
            {
                // Unlike DiscoverAsync, a new receive starts on each pass, and the wait covers all
                // of the remaining time.
                var receiveTask = udp.ReceiveAsync();
                var remainMs = (int)Math.Max(1, (endTime - DateTime.UtcNow).TotalMilliseconds);
                // Reaching the deadline without any datagram ends the wait, and the method returns
                // "TIMEOUT".
                if (await Task.WhenAny(receiveTask, Task.Delay(remainMs)) != receiveTask)
                    break;

                UdpReceiveResult result;
                try { result = receiveTask.Result; }
                catch { continue; }

                var resp = Encoding.ASCII.GetString(result.Buffer).Trim();
                // Any other datagram, such as an INFO reply or an echo of the command, is skipped.
                if (!resp.StartsWith("SOLVEREN_SETACK", StringComparison.OrdinalIgnoreCase))
                    continue;

                var f = ParseFields(resp);
                var ackMac = NormalizeMac(GetField(f, "mac", ""));
                if (string.IsNullOrEmpty(targetMac) || string.Equals(ackMac, targetMac, StringComparison.OrdinalIgnoreCase))
                    return GetField(f, "result", "ok");
            }
            return "TIMEOUT";
        }

        // ---------------- TCP ----------------

        public static Task<string> SetDhcpAsync(
            string deviceIp,
            string deviceName,
            string id,
            string configKey = "",
            int timeoutMs = 3000)
        {
            // The fields are positional, and an empty key is still sent as an empty last field.
            // For example, name "front" with a blank id gives "DHCP|front|0|".
            var cmd = $"DHCP|{SafeText(deviceName)}|{SafeText(NormalizeId(id))}|{SafeText(configKey)}";
            return SendConfigCommandAsync(deviceIp, cmd, timeoutMs);
        }

        public static Task<string> SetStaticAsync(
            string deviceIp,
            string newIp,
            string subnet,
            string gateway,
            string dns1,
            string dns2,
            string deviceName,
            string id,
            string configKey = "",
            int timeoutMs = 3000)
        {
            if (string.IsNullOrWhiteSpace(dns2))
                dns2 = "0.0.0.0";

            // Only name, id and key go through SafeText. The address values are inserted as given,
            // so they must not contain '|'.
            var cmd = $"STATIC|{newIp}|{subnet}|{gateway}|{dns1}|{dns2}|{SafeText(deviceName)}|{SafeText(NormalizeId(id))}|{SafeText(configKey)}";
            return SendConfigCommandAsync(deviceIp, cmd, timeoutMs);
        }

        public static Task<string> ReadConfigAsync(string deviceIp, int timeoutMs = 3000)
            => SendRawCommandAsync(deviceIp, new byte[] { 0xA0 }, timeoutMs);

        public static Task<string> ClearConfigAsync(string deviceIp, string configKey = "", int timeoutMs = 3000)
        {
            // The frame is the code byte followed by the ASCII key. A blank key sends only the
            // code byte.
            var key = Encoding.ASCII.GetBytes(SafeText(configKey));
            var data = new byte[1 + key.Length];
            data[0] = 0xA2;
            Buffer.BlockCopy(key, 0, data, 1, key.Length);
            return SendRawCommandAsync(deviceIp, data, timeoutMs);
        }

        /// <summary>
        /// Encoding.ASCII turns any non-ASCII character in the payload into '?'.
        /// </summary>
        private static Task<string> SendConfigCommandAsync(string deviceIp, string payload, int timeoutMs)
        {
            var payloadBytes = Encoding.ASCII.GetBytes(payload);
            var data = new byte[1 + payloadBytes.Length];
            data[0] = 0xA1;
            Buffer.BlockCopy(payloadBytes, 0, data, 1, payloadBytes.Length);
            return SendRawCommandAsync(deviceIp, data, timeoutMs);
        }

        private static async Task<string> SendRawCommandAsync(string deviceIp, byte[] data, int timeoutMs)
        {
            using var client = new TcpClient();
            // This timer starts before the connect, so the time left for the write and flush is
            // timeoutMs minus however long the connect took.
            using var cts = new CancellationTokenSource(timeoutMs);

            // Connect and read are each bounded by timeoutMs (the read by the receive timeout).
            await client.ConnectAsync(IPAddress.Parse(deviceIp), TcpPort).TimeoutAfter(TimeSpan.FromMilliseconds(timeoutMs));
            // ReceiveTimeout governs the blocking Read below, which runs through Task.Run so that
            // it does not block the caller's thread.
            client.ReceiveTimeout = timeoutMs;
            client.SendTimeout = timeoutMs;

            using var stream = client.GetStream();
            await stream.WriteAsync(data, 0, data.Length, cts.Token);
            await stream.FlushAsync(cts.Token);

            // Only one read of up to 256 bytes is made. A longer reply, or one that arrives in
            // pieces, comes back cut to the first chunk.
            var buffer = new byte[256];
            int bytes = await Task.Run(() => stream.Read(buffer, 0, buffer.Length));
            // A connection closed without data reads 0 bytes and returns "".
            return Encoding.ASCII.GetString(buffer, 0, bytes).Trim();
        }

        private static void SendBroadcast(UdpClient udp, byte[] data)
        {
            try { udp.Send(data, data.Length, new IPEndPoint(IPAddress.Broadcast, UdpPort)); } catch { }
            foreach (var ep in GetBroadcastEndpoints())
            {
                try { udp.Send(data, data.Length, ep); } catch { }
            }
        }

        /// <summary>Aktif IPv4 arayüzlerinin alt ağ broadcast adreslerini döndürür.</summary>
        private static IEnumerable<IPEndPoint> GetBroadcastEndpoints()
        {
            var endpoints = new List<IPEndPoint>();
            try
            {
                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up) continue;
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                    foreach (var addr in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (addr.Address.AddressFamily != AddressFamily.InterNetwork) continue;
                        var mask = addr.IPv4Mask;
                        if (mask == null) continue;
                        byte[] ip = addr.Address.GetAddressBytes();
                        byte[] m = mask.GetAddressBytes();
                        if (ip.Length != 4 || m.Length != 4) continue;
                        var bcast = new byte[4];
                        bool any = false;
                        for (int i = 0; i < 4; i++)
                        {
                            bcast[i] = (byte)(ip[i] | (~m[i] & 0xFF));
                            if (m[i] != 0) any = true;
                        }
                        if (!any) continue;
                        endpoints.Add(new IPEndPoint(new IPAddress(bcast), UdpPort));
                    }
                }
            }
            catch { }
            // If enumeration throws partway, the endpoints collected so far are still returned.
            return endpoints;
        }

        private static void AppendKey(StringBuilder sb, string configKey)
        {
            if (!string.IsNullOrWhiteSpace(configKey))
                sb.Append("|key=").Append(SafeText(configKey));
        }

        private static string NormalizeId(string? id)
        {
            if (!string.IsNullOrWhiteSpace(id))
                return id.Trim();
            return "0";
        }

        private static string SafeText(string? text)
        {
            // For example, "A|B\r\n" becomes "A_B", so user text cannot start a new field or a new
            // line.
            return (text ?? "").Replace("|", "_").Replace("\r", "").Replace("\n", "").Trim();
        }
    }
}
