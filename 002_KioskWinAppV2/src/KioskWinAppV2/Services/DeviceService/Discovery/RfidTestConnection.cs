using System.Net.Sockets;
using System.Text;

namespace KioskWinAppV2.Services.DeviceService.Discovery
{
    /// <summary>
    /// A lasting TCP link to one reader for the discovery screen's tests: it sends the test
    /// commands and reports what the reader sends, card reads and config replies told apart as
    /// ReaderBaseService does.
    /// </summary>
    public sealed class RfidTestConnection
    {
        private TcpClient _client;

        public event Action<string> LogMessage;
        public event Action<string> CardRead;
        public event Action<string> ConfigResponse;
        public event Action<bool> ConnectionChanged;

        public bool IsConnected => _client?.Connected == true;

        public async Task ConnectAsync(string host, int port)
        {
            // Closes any earlier link first, so listeners see ConnectionChanged(false) for it
            // before the new link's true.
            await DisconnectAsync();
            var client = new TcpClient();
            await client.ConnectAsync(host, port);
            // Set only once the connect succeeds; a failed connect throws and leaves _client null.
            _client = client;
            LogMessage?.Invoke($"TCP bağlandı: {host}:{port}");
            ConnectionChanged?.Invoke(true);
            // The loop gets this client, not the field, so it keeps reading the link it was
            // started for even after a reconnect.
            _ = Task.Run(() => ReadLoop(client));
        }

        private async Task ReadLoop(TcpClient client)
        {
            var buffer = new byte[256];
            try
            {
                int count;
                while ((count = await client.GetStream().ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    var cards = ReaderBaseService.ParseReceived(Encoding.ASCII.GetString(buffer, 0, count), out var config);
                    if (config != null)
                        ConfigResponse?.Invoke(config);
                    foreach (var card in cards)
                        CardRead?.Invoke(card);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException) { }
            // Only the loop of the current link tears down; an older loop ending late must not
            // close a newer connection.
            if (ReferenceEquals(client, _client))
                await DisconnectAsync();
        }

        public Task DisconnectAsync()
        {
            // Taken and cleared before closing, so a second call finds null and the events fire
            // only once per link.
            var client = _client;
            _client = null;
            if (client != null)
            {
                client.Close();
                LogMessage?.Invoke("TCP bağlantısı kapandı.");
                ConnectionChanged?.Invoke(false);
            }
            return Task.CompletedTask;
        }

        public async Task SendAsync(byte[] data)
        {
            var client = _client;
            if (client == null || !client.Connected)
                throw new InvalidOperationException("Bağlantı yok");
            await client.GetStream().WriteAsync(data, 0, data.Length);
            LogMessage?.Invoke("-> " + BitConverter.ToString(data).Replace("-", " "));
        }

        public Task DisposeAsync() => DisconnectAsync();
    }
}
