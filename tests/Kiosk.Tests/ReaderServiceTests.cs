using System.Net;
using System.Net.Sockets;
using System.Text;
using KioskWinAppV2.Models;
using KioskWinAppV2.Services.DeviceService;
using Xunit;

namespace Kiosk.Tests
{
    public class ReaderServiceTests
    {
        /// <summary>
        /// The MAC is written with colons here, while the reader's config and discovery messages
        /// carry it without them. The discovery test relies on the two still matching.
        /// </summary>
        private static ReaderDevice Reader(int port) => new ReaderDevice
        {
            Id = 3, CihazTanimi = "Kapı", BaglantiSekli = ReaderBaseService.NetworkConnection, BaglantiIp = "127.0.0.1",
            BaglantiIpPort = port, BaglantiTimeOut = 2000, Aktif = true, BipActive = true, OkuyucuUzerindeRoleSuresiniBeklet = true,
            CihazId = "02:AA:BB:CC:DD:EE",
        };

        /// <summary>
        /// NetworkStream.Read may return fewer bytes than asked, so this loops until exactly count
        /// bytes are in.
        /// </summary>
        private static byte[] Read(NetworkStream stream, int count)
        {
            var buffer = new byte[count];
            // A missing command fails the test through a read timeout instead of hanging it.
            stream.ReadTimeout = 3000;
            for (int got = 0; got < count;)
                got += stream.Read(buffer, got, count - got);
            return buffer;
        }

        [Fact]
        public void A_network_reader_reports_cards_and_takes_door_and_beep_commands()
        {
            // Port 0 lets the system choose a free port, and the reader is pointed at whatever was
            // chosen.
            var peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            var service = new ReaderBaseService(Reader(((IPEndPoint)peer.LocalEndpoint).Port), null);
            var cards = new List<string>();
            int opened = 0, closed = 0;
            // Handlers are not assumed to run on the test thread, so the list is locked.
            service.OnCardRead += (s, e) => { lock (cards) cards.Add(e.CardNumber); };
            service.OnDoorOpen += (s, e) => opened++;
            service.OnDoorClose += (s, e) => closed++;
            try
            {
                service.Connect();
                using var client = peer.AcceptTcpClient();
                var stream = client.GetStream();
                Assert.True(Ui.WaitFor(() => service.IsConnected));

                // A card arrives as a 16-byte block: eight ASCII characters followed by zero
                // bytes.
                var chunk = new byte[16];
                Encoding.ASCII.GetBytes("00A1B2C3").CopyTo(chunk, 0);
                stream.Write(chunk, 0, chunk.Length);
                Assert.True(Ui.WaitFor(() => cards.Count == 1));
                // The config message must not be reported as a card. Afterwards the same number
                // must be reported again, so a repeat is not suppressed.
                var config = Encoding.ASCII.GetBytes("CFG|mac=02AABBCCDDEE|ip=127.0.0.1");
                stream.Write(config, 0, config.Length);
                // Pause so the config text is taken in before the second card block is written.
                Thread.Sleep(200);
                stream.Write(chunk, 0, chunk.Length);
                Assert.True(Ui.WaitFor(() => cards.Count == 2));
                Assert.Equal(new[] { "00A1B2C3", "00A1B2C3" }, cards);

                // The last two bytes are the 500 ms duration, low byte first (500 = 0x01F4 gives
                // F4 01).
                Assert.True(service.DoorOpenAndClose(500));
                Assert.Equal(new byte[] { 0x42, 0xF4, 0x01 }, Read(stream, 3));
                Assert.True(Ui.WaitFor(() => opened == 1 && closed == 1));
                service.PlaySound(2);
                Assert.Equal(new byte[] { 0x71, 2 }, Read(stream, 2));
                // With beeping off, PlaySound must write nothing. The next read proves that,
                // because it sees only the door bytes.
                service.reader.BipActive = false;
                service.PlaySound(2);
                // With the relay wait off, the door goes out as two single-byte commands and the
                // duration is not sent.
                service.reader.OkuyucuUzerindeRoleSuresiniBeklet = false;
                Assert.True(service.DoorOpenAndClose(50));
                Assert.Equal(new byte[] { 0x40, 0x41 }, Read(stream, 2));
            }
            finally
            {
                service.Disconnect();
                peer.Stop();
            }
        }

        [Fact]
        public void A_dropped_reader_is_reported_and_connected_again()
        {
            var peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            var service = new ReaderBaseService(Reader(((IPEndPoint)peer.LocalEndpoint).Port), null);
            var events = new List<string>();
            service.OnConnected += (s, e) => { lock (events) events.Add("connected"); };
            service.OnDisconnected += (s, e) => { lock (events) events.Add("disconnected"); };
            service.OnReconnect += (s, e) => { lock (events) events.Add("reconnect"); };
            try
            {
                service.Connect();
                // Closing the accepted connection at once is what drops the reader.
                peer.AcceptTcpClient().Close();
                Assert.True(Ui.WaitFor(() => events.Contains("disconnected")));
                Assert.False(service.IsConnected);
                // Door commands are refused while the link is down.
                Assert.False(service.OpenDoor());
                // The service connects again on its own, and this accepts that second attempt.
                using var again = peer.AcceptTcpClient();
                Assert.True(Ui.WaitFor(() => events.Count == 4));
                Assert.Equal(new[] { "connected", "disconnected", "reconnect", "connected" }, events);
            }
            finally
            {
                service.Disconnect();
                peer.Stop();
            }
        }

        [Fact]
        public void Discovery_at_a_new_address_hands_on_the_reader_and_a_stranger_is_ignored()
        {
            var service = new ReaderBaseService(Reader(9), null);
            var updates = new List<string>();
            service.OnReaderUpdate += (s, e) => { lock (updates) updates.Add(e.Reader.BaglantiIp); };
            try
            {
                service.Connect();
                using var udp = new UdpClient();
                // The first message matches the reader's Id but not its MAC, and the second
                // matches the MAC with another id. Only the second may be taken, so matching goes
                // by MAC.
                foreach (var text in new[] { "SOLVEREN_INFO|mac=112233445566|ip=127.0.0.9|id=3", "SOLVEREN_INFO|mac=02AABBCCDDEE|ip=127.0.0.2|id=7" })
                {
                    var bytes = Encoding.ASCII.GetBytes(text);
                    udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, 55550));
                }
                Assert.True(Ui.WaitFor(() => updates.Count > 0));
                Assert.Equal(new[] { "127.0.0.2" }, updates);
                // The service's own reader record is updated as well, not just reported.
                Assert.Equal("127.0.0.2", service.reader.BaglantiIp);
            }
            finally
            {
                service.Disconnect();
            }
        }
    }
}
