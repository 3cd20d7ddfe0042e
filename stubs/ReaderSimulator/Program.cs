// Stand-in for the RFID reader (a device that can't be had here), for runs and tests on this
// machine only. It listens on 127.0.0.1 (TCP, default port 55555) and speaks both link forms the
// program uses:
//   - PRILEREN command frames (02 FF rid len payload chk chk 03): answered with
//     02 rid cmd len "OK" + parameter chk chk 03, as Reader.SendData expects;
//   - the kiosk reader commands: 0x40 relay on, 0x41 relay off, 0x42 lo hi relay pulse (ms),
//     0x71 n beep, 0x99 code handshake, 0xA0 read config (answers CFG|...), 0xA1 DHCP|.. or
//     STATIC|.. set config, 0xA2 key clear config.
// With --udp it also answers discovery on UDP 55550 (SOLVEREN_SEARCH -> SOLVEREN_INFO,
// SOLVEREN_SET / SOLVEREN_RESET -> SOLVEREN_SETACK), replying by broadcast: run that only inside
// a network namespace of its own (see the README).
// Every command is printed. Lines typed on standard input send to every connected client:
//   card <number>        a card read: the ASCII number NUL-padded to 16 bytes
//   text <rid> <text>    an unsolicited PRILEREN frame
using System.Net;
using System.Net.Sockets;
using System.Text;

var port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : 55555;
var udp = args.Contains("--udp");
var config = new Dictionary<string, string>
{
    ["mac"] = "02AABBCCDDEE", ["ip"] = "127.0.0.1", ["sn"] = "255.0.0.0", ["gw"] = "127.0.0.1",
    ["dns"] = "127.0.0.1", ["dns2"] = "0.0.0.0", ["dhcp"] = "1", ["active"] = "DHCP",
    ["name"] = "RFID_READER", ["id"] = "0", ["ver"] = "1.0", ["model"] = "SIM", ["hb"] = "0",
};
var clients = new List<NetworkStream>();
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"reader simulator on 127.0.0.1:{port}");

_ = Task.Run(async () =>
{
    while (true)
    {
        var client = await listener.AcceptTcpClientAsync();
        Console.WriteLine($"connected {client.Client.RemoteEndPoint}");
        _ = Task.Run(() => Serve(client));
    }
});

if (udp)
    _ = Task.Run(Discovery);

string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 3);
    byte[] bytes = null;
    if (parts[0] == "card" && parts.Length > 1)
    {
        bytes = new byte[Math.Max(16, parts[1].Length)];
        Encoding.ASCII.GetBytes(parts[1]).CopyTo(bytes, 0);
    }
    else if (parts[0] == "text" && parts.Length > 2)
        bytes = Frame(byte.Parse(parts[1]), 0x20, Encoding.ASCII.GetBytes(parts[2]));
    if (bytes == null)
    {
        Console.WriteLine("commands: card <number> | text <rid> <text>");
        continue;
    }
    lock (clients)
        foreach (var stream in clients)
            try { stream.Write(bytes); } catch (IOException) { }
}
await Task.Delay(Timeout.Infinite);

void Serve(TcpClient client)
{
    var stream = client.GetStream();
    lock (clients) clients.Add(stream);
    var buffer = new byte[512];
    var pending = new List<byte>();
    try
    {
        int count;
        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            pending.AddRange(buffer.Take(count));
            while (pending.Count > 0 && Handle(stream, pending)) { }
        }
    }
    catch (IOException) { }
    lock (clients) clients.Remove(stream);
    Console.WriteLine("disconnected");
}

// Handles the command at the front of pending; false while it is still incomplete.
bool Handle(NetworkStream stream, List<byte> pending)
{
    byte cmd = pending[0];
    int used;
    switch (cmd)
    {
        case 0x02:
            if (pending.Count < 4 || pending.Count < pending[3] + 4) return false;
            used = pending[3] + 4;
            byte rid = pending[2];
            var payload = pending.Skip(4).Take(pending[3] - 3).ToArray();
            var parameter = Encoding.Latin1.GetString(payload, 1, payload.Length - 1);
            Console.WriteLine($"PRILEREN reader {rid} command {payload[0]} '{parameter}'");
            stream.Write(Frame(rid, payload[0], Encoding.ASCII.GetBytes("OK" + parameter)));
            break;
        case 0x40: used = 1; Console.WriteLine("0x40 relay on"); break;
        case 0x41: used = 1; Console.WriteLine("0x41 relay off"); break;
        case 0x50: used = 1; break;
        case 0x42:
            if (pending.Count < 3) return false;
            used = 3;
            Console.WriteLine($"0x42 relay pulse {pending[1] | pending[2] << 8} ms");
            break;
        case 0x71:
            if (pending.Count < 2) return false;
            used = 2;
            Console.WriteLine($"0x71 beep {pending[1]}");
            break;
        case 0x99:
            if (pending.Count < 2) return false;
            used = 2;
            Console.WriteLine($"0x99 handshake {pending[1]}");
            break;
        case 0xA0:
            used = 1;
            Console.WriteLine("0xA0 read config");
            stream.Write(Encoding.ASCII.GetBytes(Info("CFG")));
            break;
        case 0xA1:
        case 0xA2:
            used = pending.Count;
            var text = Encoding.ASCII.GetString(pending.Skip(1).ToArray());
            Console.WriteLine($"0x{cmd:X2} {(cmd == 0xA1 ? "set config" : "clear config")} '{text}'");
            var f = text.Split('|');
            if (cmd == 0xA2)
                (config["dhcp"], config["name"], config["id"]) = ("1", "RFID_READER", "0");
            else if (f[0] == "DHCP" && f.Length >= 3)
                (config["dhcp"], config["name"], config["id"]) = ("1", f[1], f[2]);
            else if (f[0] == "STATIC" && f.Length >= 8)
                (config["dhcp"], config["ip"], config["sn"], config["gw"], config["dns"], config["dns2"], config["name"], config["id"])
                    = ("0", f[1], f[2], f[3], f[4], f[5], f[6], f[7]);
            else
            {
                stream.Write(Encoding.ASCII.GetBytes("ERR|FORMAT"));
                break;
            }
            stream.Write(Encoding.ASCII.GetBytes("OK"));
            break;
        default:
            used = 1;
            Console.WriteLine($"unknown byte 0x{cmd:X2}");
            break;
    }
    pending.RemoveRange(0, used);
    return true;
}

string Info(string prefix) => prefix + "|" + string.Join("|", config.Select(p => p.Key + "=" + p.Value));

// UDP discovery and configuration: the kiosk's own broadcasts and other devices' replies are
// heard too and passed over.
async Task Discovery()
{
    using var socket = new UdpClient();
    socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
    socket.EnableBroadcast = true;
    socket.Client.Bind(new IPEndPoint(IPAddress.Any, 55550));
    var broadcast = new IPEndPoint(IPAddress.Broadcast, 55550);
    Console.WriteLine("discovery on UDP 55550");
    while (true)
    {
        var packet = await socket.ReceiveAsync();
        var text = Encoding.ASCII.GetString(packet.Buffer).Trim();
        var fields = text.Split('|').Skip(1).Select(f => f.Split('=', 2)).Where(f => f.Length == 2)
            .GroupBy(f => f[0].ToLowerInvariant()).ToDictionary(g => g.Key, g => g.Last()[1]);
        var mine = !fields.TryGetValue("mac", out var mac) || mac == config["mac"];
        string reply = null;
        if (text.StartsWith("SOLVEREN_SEARCH") && mine)
            reply = Info("SOLVEREN_INFO");
        else if ((text.StartsWith("SOLVEREN_SET|") || text.StartsWith("SOLVEREN_RESET")) && fields.ContainsKey("mac") && mine)
        {
            if (text.StartsWith("SOLVEREN_RESET"))
                (config["dhcp"], config["name"], config["id"]) = ("1", "RFID_READER", "0");
            else
                foreach (var key in new[] { "dhcp", "ip", "sn", "gw", "dns", "dns2", "name", "id" })
                    if (fields.TryGetValue(key, out var value))
                        config[key] = value;
            reply = $"SOLVEREN_SETACK|mac={config["mac"]}|result=ok";
        }
        if (reply == null)
            continue;
        Console.WriteLine($"UDP {text} -> {reply}");
        var bytes = Encoding.ASCII.GetBytes(reply);
        await socket.SendAsync(bytes, bytes.Length, broadcast);
    }
}

// A PRILEREN reply frame: STX, reader id, command, length (payload + 3), payload, checksum, ETX.
static byte[] Frame(byte rid, byte cmd, byte[] payload)
{
    var frame = new List<byte> { 2, rid, cmd, (byte)(payload.Length + 3) };
    frame.AddRange(payload);
    byte check = 0;
    foreach (var b in frame) check ^= b;
    frame.AddRange(Encoding.ASCII.GetBytes(check.ToString("X2")));
    frame.Add(3);
    return frame.ToArray();
}
