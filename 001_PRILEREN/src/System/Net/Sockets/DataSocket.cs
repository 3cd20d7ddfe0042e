using System.Collections;
using System.Threading;
using Transport;

namespace System.Net.Sockets
{
    public abstract partial class IWin32Socket
    {
        /// <summary>
        /// Writes length bytes from offset; the other Send overloads end here.
        /// </summary>
        public abstract bool Send(byte[] buffer, int offset, int length);
    }

    /// <summary>
    /// What the managed sockets share: state, asynchronous disconnect, and disposal that
    /// disconnects. Their read and accept threads own the incoming data, which arrives only
    /// through the manager, so Receive is not offered.
    /// </summary>
    [Runtime.InteropServices.ComVisible(false)]
    internal abstract class ManagedSocket : IWin32Socket
    {
        public override bool AutoConnection { get; set; }

        public override Win32SocketState State
        {
            get { return CurrentState; }
        }

        public override bool DisconnectAsync(Win32SocketStateHandler StateHandler)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Disconnect();
                StateHandler?.Invoke(this, State);
            });
            return true;
        }

        public override int Receive(byte[] buffer, int offset, int lenght)
        {
            throw new NotSupportedException();
        }

        public override int ReceiveFrom(byte[] buffer, int offset, int lenght)
        {
            throw new NotSupportedException();
        }

        public override void Dispose()
        {
            base.Dispose();
            Disconnect();
        }
    }

    /// <summary>
    /// A TCP data connection on a managed socket, with a read thread. Incoming bytes are cut into
    /// frames by the manager's data protocol (raw chunks when it has none) and handed to
    /// SocketManager.HandleReceive; state changes go through SocketManager.HandleStateChange.
    /// </summary>
    [Runtime.InteropServices.ComVisible(false)]
    internal class DataSocket : ManagedSocket
    {
        private Socket socket;
        private readonly ArrayList received = new ArrayList();
        private int closed = 1;
        internal Win32SocketEmulation.ListeningSocket Owner;

        internal DataSocket(SocketManager manager)
        {
            this.Connection = manager;
        }

        public override bool Connect(string IpAddress, int Port)
        {
            return Connect(new IPEndPoint(IPAddress.Parse(IpAddress), Port));
        }

        public override bool Connect(IPEndPoint host)
        {
            bool flag = true;
            RemoteEndPoint = host;
            Connection.HandleStateChange(this, Win32SocketState.Connecting, ref flag);
            Socket s = new Socket(host.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                IAsyncResult result = s.BeginConnect(host, null, null);
                if (!result.AsyncWaitHandle.WaitOne(Connection.GetConnectTimeout()))
                    throw new SocketException((int)SocketError.TimedOut);
                s.EndConnect(result);
            }
            catch (SocketException ex)
            {
                s.Close();
                Connection.RaiseError(this, ex.SocketErrorCode);
                Connection.HandleStateChange(this, Win32SocketState.Disconnected, ref flag);
                return false;
            }
            Start(s);
            return true;
        }

        public override void ConnectAsync(IPEndPoint host)
        {
            ConnectAsync(host, null);
        }

        public override void ConnectAsync(IPEndPoint host, Win32SocketStateHandler StateHandler)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Connect(host);
                StateHandler?.Invoke(this, State);
            });
        }

        /// <summary>
        /// Takes over a connected socket (from Connect, or accepted by a ListeningSocket), reports it
        /// Connected, then starts its read thread.
        /// </summary>
        internal void Start(Socket connected)
        {
            socket = connected;
            socket.ReceiveBufferSize = Connection.GetReceiveBufferSize();
            socket.SendBufferSize = Connection.GetSendBufferSize();
            RemoteEndPoint = socket.RemoteEndPoint;
            LocalEndPoint = socket.LocalEndPoint;
            received.Clear();
            closed = 0;
            bool flag = true;
            // Connected first, so the manager knows the socket before its first frame is handed on.
            Connection.HandleStateChange(this, Win32SocketState.Connected, ref flag);
            new Thread(ReadLoop) { IsBackground = true, Name = "DataSocket " + RemoteEndPoint }.Start(socket);
        }

        private void ReadLoop(object state)
        {
            Socket s = (Socket)state;
            byte[] buffer = new byte[4096];
            try
            {
                int count;
                while ((count = s.Receive(buffer)) > 0)
                {
                    LastActivity = DateTime.Now;
                    Win32DataProtocol protocol = Connection.GetDataProtocol();
                    if (protocol == null)
                    {
                        byte[] chunk = new byte[count];
                        Array.Copy(buffer, chunk, count);
                        Connection.HandleReceive(this, chunk);
                        continue;
                    }
                    for (int i = 0; i < count; i++)
                        received.Add(buffer[i]);
                    byte[] frame;
                    while ((frame = protocol.CheckData(received)) != null)
                        Connection.HandleReceive(this, frame);
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            if (ReferenceEquals(s, socket))
                Closed();
        }

        /// <summary>
        /// Closes the socket and reports Disconnected once, whether the peer or this side closed.
        /// </summary>
        private void Closed()
        {
            if (Interlocked.Exchange(ref closed, 1) == 1)
                return;
            try { socket.Close(); } catch (ObjectDisposedException) { }
            bool flag = true;
            Connection.HandleStateChange(this, Win32SocketState.Disconnected, ref flag);
            Owner?.Remove(this);
        }

        public override bool Disconnect()
        {
            if (socket == null)
                return false;
            Closed();
            return true;
        }

        public override bool Listen(int port)
        {
            return false;
        }

        public override bool Listen(int port, int maxConnection)
        {
            return false;
        }

        public override bool Send(byte[] buffer, int offset, int length)
        {
            Socket s = socket;
            if (s == null || closed == 1)
                return false;
            try
            {
                lock (this)
                    s.Send(buffer, offset, length, SocketFlags.None);
                LastActivity = DateTime.Now;
                return true;
            }
            catch (SocketException ex)
            {
                Connection.RaiseError(this, ex.SocketErrorCode);
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

    }
}
