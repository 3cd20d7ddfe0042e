using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using PRILEREN;
using Xunit;

namespace Kiosk.Tests
{
    public class ReaderManagerTests
    {
        // A reply frame: STX, reader id, command, length (payload + 3), payload, checksum, ETX.
        private static byte[] Reply(byte readerId, string payload)
        {
            var frame = new List<byte> { 2, readerId, 10, (byte)(payload.Length + 3) };
            frame.AddRange(System.Text.Encoding.ASCII.GetBytes(payload + "00"));
            frame.Add(3);
            return frame.ToArray();
        }

        private static byte[] ReadCommand(NetworkStream stream)
        {
            var head = new byte[4];
            Read(stream, head);
            // The length byte counts the payload plus three; after the payload come two checksum
            // bytes and ETX. For the command asserted below, head[3] is 4, so four more bytes are
            // read: one payload byte, two checksum bytes and ETX.
            var rest = new byte[head[3] - 3 + 3];
            Read(stream, rest);
            return head.Concat(rest).ToArray();
        }

        private static void Read(NetworkStream stream, byte[] buffer)
        {
            // Read may return fewer bytes than asked, so it loops until the buffer is full.
            for (int got = 0; got < buffer.Length;)
                got += stream.Read(buffer, got, buffer.Length - got);
        }

        [Fact]
        public void Connect_sends_a_framed_command_and_returns_the_reply()
        {
            var peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            var port = ((IPEndPoint)peer.LocalEndpoint).Port;
            var manager = new ReaderManager();
            IReader connected = null;
            var texts = new List<string>();
            manager.OnConnected += r => connected = r;
            manager.OnReceviceText += (r, id, text) => texts.Add(text);
            try
            {
                // The listener is already started, so Connect succeeds before the connection is
                // accepted.
                Assert.True(manager.Connect("127.0.0.1", port));
                using var client = peer.AcceptTcpClient();
                var stream = client.GetStream();
                Assert.True(Ui.WaitFor(() => connected != null));
                Assert.True(manager.IsReady);
                // A connected reader is keyed by its IP address.
                var reader = manager.Readers["127.0.0.1"];
                Assert.Same(reader, connected);

                string answer = null;
                // SendData blocks until a reply or the 2000 ms timeout, so it runs on another task
                // while the test plays the reader.
                var send = Task.Run(() => reader.SendData(150, 10, "", out answer, 2000) ? answer : null);
                Assert.Equal(new byte[] { 0x02, 0xFF, 0x96, 0x04, 0x0A, 0x36, 0x35, 0x03 }, ReadCommand(stream));
                // A reply with the same reader id (150) as the command is accepted. "OK!" makes
                // the length byte 6 and the frame 10 bytes.
                var reply = Reply(150, "OK!");
                stream.Write(reply, 0, reply.Length);
                Assert.Equal("OK!", send.Result);
                Assert.True(Ui.WaitFor(() => texts.Contains("OK!")));
            }
            finally
            {
                manager.Close();
                peer.Stop();
            }
        }

        [Fact]
        public void SendData_fails_on_a_reply_for_another_reader_or_no_reply()
        {
            var peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            var manager = new ReaderManager();
            try
            {
                Assert.True(manager.Connect("127.0.0.1", ((IPEndPoint)peer.LocalEndpoint).Port));
                using var client = peer.AcceptTcpClient();
                var stream = client.GetStream();
                Assert.True(Ui.WaitFor(() => manager.Readers.Count == 1));
                var reader = manager.Readers[0];

                var other = Task.Run(() => reader.SendData(150, 10, "", out _, 2000));
                ReadCommand(stream);
                // A reply from reader 151 does not answer a command for 150, so SendData returns
                // false.
                var reply = Reply(151, "OK!");
                stream.Write(reply, 0, reply.Length);
                Assert.False(other.Result);

                var started = DateTime.UtcNow;
                // With no reply, SendData gives up after its 300 ms timeout and leaves the answer
                // as "", not null.
                Assert.False(reader.SendData(150, 10, "", out var none, 300));
                Assert.Equal("", none);
                // A margin of 50 ms below the timeout allows for timer resolution.
                Assert.True(DateTime.UtcNow - started >= TimeSpan.FromMilliseconds(250));
            }
            finally
            {
                manager.Close();
                peer.Stop();
            }
        }

        [Fact]
        public void Listen_adds_a_reader_for_each_connection_and_drops_it_when_the_peer_leaves()
        {
            // The port is taken free and then released for Listen to bind.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var manager = new ReaderManager();
            // Filled from the sockets' threads.
            var disconnected = new ConcurrentQueue<IReader>();
            var texts = new ConcurrentQueue<string>();
            manager.OnDisconnected += disconnected.Enqueue;
            manager.OnReceviceText += (r, id, text) => texts.Enqueue(text);
            try
            {
                Assert.True(manager.Listen(port));
                Assert.Equal(ConnectionType.Server, manager.ConnectionType);
                // Each reader sends a frame as soon as it is connected; none may be lost (a hundred, so
                // that a frame handed on before its reader is added is lost in nearly every run).
                var peers = new List<TcpClient>();
                for (int i = 0; i < 100; i++)
                {
                    peers.Add(new TcpClient("127.0.0.1", port));
                    peers[i].Client.Send(Reply((byte)(150 + i), "HELLO dev" + i));
                }
                var first = peers[0];
                // A listened reader is named after the peer's endpoint, as "address:port".
                var name = ((IPEndPoint)first.Client.LocalEndPoint).ToString();
                // The manager changes Readers under its lock, from the accept thread.
                Assert.True(Ui.WaitFor(() => { lock (manager.Readers) return manager.Readers.Count == 100 && manager.Readers.Contains(name); }));
                Assert.True(Ui.WaitFor(() => texts.Count == 100));

                first.Close();
                // Closing one peer drops only its reader and raises one disconnect.
                Assert.True(Ui.WaitFor(() => manager.Readers.Count == 99 && disconnected.Count == 1));
                Assert.Equal(name, Assert.Single(disconnected).Name);
                peers.ForEach(p => p.Close());
            }
            finally
            {
                manager.Close();
            }
            // Close leaves the manager not ready.
            Assert.False(manager.IsReady);
        }

        [Fact]
        public void Connect_to_a_closed_port_fails_and_OpenPort_on_a_missing_port_fails()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var manager = new ReaderManager();
            Assert.False(manager.Connect("127.0.0.1", port));
            Assert.Equal(0, manager.Readers.Count);
            // Opening a serial port that does not exist returns false, without throwing.
            Assert.False(manager.OpenPort("/dev/does-not-exist", 9600));
            Assert.False(manager.IsReady);
        }
    }
}
