using System.Collections.Generic;
using System.Threading;
using Transport;

namespace System.Net.Sockets
{
    /// <summary>
    /// The library's Win32 socket objects on managed sockets.
    /// </summary>
    [Runtime.InteropServices.ComVisible(false)]
    internal static class Win32SocketEmulation
    {
        /// <summary>
        /// A TCP listener with an accept thread; every accepted connection becomes a DataSocket of
        /// the same manager, kept in Clients until it closes.
        /// </summary>
        internal class ListeningSocket : ManagedSocket
        {
            private TcpListener listener;
            private int maxConnection;
            /// <summary>
            /// Key for Clients; it only grows, so a removed client's key is not handed out again.
            /// </summary>
            private int nextKey;

            internal ListeningSocket(SocketManager manager)
            {
                this.Connection = manager;
            }

            public override bool Listen(int port)
            {
                return Listen(port, -1);
            }

            /// <summary>
            /// A maxConnection of -1 (or 0) puts no limit on the clients.
            /// </summary>
            public override bool Listen(int port, int maxConnection)
            {
                bool flag = true;
                this.maxConnection = maxConnection;
                TcpListener l = new TcpListener(IPAddress.Any, port);
                try
                {
                    // A positive maxConnection is also the backlog; otherwise
                    // SocketOptionName.MaxConnections (int.MaxValue) asks for the system's largest
                    // backlog.
                    l.Start(maxConnection > 0 ? maxConnection : (int)SocketOptionName.MaxConnections);
                }
                catch (SocketException ex)
                {
                    Connection.RaiseError(this, ex.SocketErrorCode);
                    return false;
                }
                // Set only after Start succeeded, so Disconnect returns false after a failed
                // Listen.
                listener = l;
                LocalEndPoint = l.LocalEndpoint;
                // The loop gets the listener itself, not the field, so it keeps its own reference
                // after Disconnect clears listener.
                new Thread(AcceptLoop) { IsBackground = true, Name = "ListeningSocket " + port }.Start(l);
                Connection.HandleStateChange(this, Win32SocketState.Listening, ref flag);
                return true;
            }

            private void AcceptLoop(object state)
            {
                TcpListener l = (TcpListener)state;
                while (true)
                {
                    Socket accepted;
                    try
                    {
                        // Blocks until a client arrives; Stop makes it throw, which ends the loop.
                        accepted = l.AcceptSocket();
                    }
                    catch (SocketException) { break; }
                    catch (ObjectDisposedException) { break; }
                    catch (InvalidOperationException) { break; }

                    DataSocket client = new DataSocket(Connection) { Owner = this };
                    // The limit is checked before the handlers are asked; a refused socket is
                    // closed at once and never enters Clients.
                    bool accept = Connection.GetIsAcceptEnabled()
                        && (maxConnection <= 0 || Clients.Count < maxConnection);
                    if (accept)
                        Connection.HandleStateChange(client, Win32SocketState.Accept, ref accept);
                    if (!accept)
                    {
                        accepted.Close();
                        continue;
                    }
                    // Registered before Start, so the client is counted and can be removed from
                    // the moment it runs.
                    lock (Clients)
                        Clients[Interlocked.Increment(ref nextKey)] = client;
                    client.Start(accepted);
                }
            }

            internal void Remove(DataSocket client)
            {
                lock (Clients)
                {
                    // Matched by reference; a client that is not found is left alone.
                    foreach (KeyValuePair<int, IWin32Socket> pair in Clients)
                        if (ReferenceEquals(pair.Value, client))
                        {
                            Clients.Remove(pair.Key);
                            break;
                        }
                }
            }

            public override bool Disconnect()
            {
                // Clearing the field first makes a second Disconnect return false.
                TcpListener l = listener;
                if (l == null)
                    return false;
                listener = null;
                l.Stop();
                List<IWin32Socket> clients;
                lock (Clients)
                    clients = new List<IWin32Socket>(Clients.Values);
                foreach (IWin32Socket client in clients)
                    client.Disconnect();
                bool flag = true;
                Connection.HandleStateChange(this, Win32SocketState.NotListening, ref flag);
                return true;
            }

            /// <summary>
            /// Sends to every connected client; true when there was one and all took the bytes.
            /// </summary>
            public override bool Send(byte[] buffer, int offset, int length)
            {
                List<IWin32Socket> clients;
                lock (Clients)
                    clients = new List<IWin32Socket>(Clients.Values);
                // With no clients the answer is false. &= does not short-circuit, so a failing
                // client makes it false but the rest are still sent to.
                bool sent = clients.Count > 0;
                foreach (IWin32Socket client in clients)
                    sent &= client.Send(buffer, offset, length);
                return sent;
            }

            /// <summary>
            /// A listening socket never connects out.
            /// </summary>
            public override bool Connect(string IpAddress, int Port)
            {
                return false;
            }

            public override bool Connect(IPEndPoint host)
            {
                return false;
            }

            public override void ConnectAsync(IPEndPoint host)
            {
            }

            public override void ConnectAsync(IPEndPoint host, Win32SocketStateHandler StateHandler)
            {
            }
        }
    }
}
