using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Transport
{
    /// <summary>
    /// Implements a Win32 socket client, and server.
    /// </summary>
    [ComVisible(false)]
    internal partial class SocketManager : IDisposable
    {
        #region [ HANDLE DECLARATION ]

        /// <summary>
        /// Socket used to connect to a host
        /// </summary>
        internal DataSocket ClientSocket;

        /// <summary>
        /// Socket used to listen for clients
        /// </summary>
        internal Win32SocketEmulation.ListeningSocket ServerSocket;

        /// <summary>
        /// Handle to a socket's client or server
        /// </summary>
        internal IWin32Socket ActiveSocket;
        #endregion [ HANDLE DECLARATION ]

        #region [ ATRIBUTES ]
        /// <summary>
        /// True once WSAStartup succeeded
        /// </summary>
        static bool _WSAStartupOk;

        /// <summary>
        /// Socket's type
        /// </summary>
        internal SocketType ConnectionType = SocketType.Stream;

        /// <summary>
        /// Socket's protocol (TCP/UDP)
        /// </summary>
        internal SocketOptionLevel OptionLevel = SocketOptionLevel.Tcp;

        /// <summary>
        /// Accepts incoming clients
        /// </summary>
        private bool isAcceptEnabled;

        /// <summary>
        /// Reconnects or listens again after the active socket is lost
        /// </summary>
        private bool shouldReconnect;

        /// <summary>
        /// True if the object is already disposed
        /// </summary>
        private bool mDisposed;

        /// <summary>
        /// Protecs the socket from being destroyed
        /// </summary>
        private bool mDontDispose;

        /// <summary>
        /// Defines the buffers the can be used by the Win32 socket functions
        /// </summary>
        private Win32DataProtocol mDataProtocol;
        #endregion [ ATRIBUTES ]

        #region [ EVENTS ]
        /// <summary>
        /// Defaults are in bytes; the active socket is updated when these are changed through the
        /// setters.
        /// </summary>
        private int receiveBufferSize = 400000;
        private int sendBufferSize = 400000;
        /// <summary>
        /// Default connect and receive timeouts of 5000 ms, exposed through GetConnectTimeout and
        /// GetReceiveTimeout.
        /// </summary>
        private int connectTimeout = 5000;
        private int receiveTimeout = 5000;
        public event Win32SocketAcceptHandler Accepted;
        public event Win32SocketHandler Connected;
        public event Win32SocketHandler Connecting;
        public event Win32SocketHandler Disconnected;
        public event Win32SocketHandler Listening;
        public event Win32SocketReceiveHandler Received;
        public event Win32SocketErrorHandler Error;
        public event Win32SocketStateHandler StateChanged;
        #endregion [ EVENTS ]

        #region[ constructor & destructor ]
        //Constructor
        public SocketManager(SocketType socketType, SocketOptionLevel option)
        {
            this.ConnectionType = socketType;
            this.OptionLevel = option;
            this.ServerSocket = new Win32SocketEmulation.ListeningSocket(this);
            this.ClientSocket = new DataSocket(this);
            // Winsock startup is process-wide, so it is attempted once and reused by every
            // manager.
            WSAStartupOk();
        }

        //Implicit operator overloading for return a internal socket
        public static implicit operator IWin32Socket(SocketManager manager)
        {
            // Returns null when neither the client nor the server socket is active.
            return manager.ActiveSocket;
        }

        //Destructor
        ~SocketManager()
        {
            try
            {
                this.Dispose();
            }
            catch { }
        }
        #endregion [ constructor & destructor ]    

        #region [ PUBLIC PROPERTYS ]
        public bool GetIsAcceptEnabled()
        {
            return this.isAcceptEnabled;
        }

        public void SetIsAcceptEnabled(bool value)
        {
            this.isAcceptEnabled = value;
        }

        //Get or Set if the socket reconnects or listens again after it is lost
        public bool GetShouldReconnect()
        {
            return this.shouldReconnect;
        }

        public void SetShouldReconnect(bool value)
        {
            this.shouldReconnect = value;
        }

        //True if the socket already disposed
        public bool GetIsDisposed()
        {
            return this.mDisposed;
        }

        //Get or Set the size of the buffer used by the socket to cache the received data.
        //Note: Default value is 400000
        public int GetReceiveBufferSize()
        {
            return this.receiveBufferSize;
        }

        public void SetReceiveBufferSize(int value)
        {
            this.receiveBufferSize = value;
            // Applies the new size to an existing socket right away; later sockets use the stored
            // value.
            if (this.ActiveSocket != null) { this.ActiveSocket.ReceiveBufferLenght = value; };
        }

        //Get or Set the size of the buffer used by the socket to cache the data that will be sent.
        //Note: Default value is 400000
        public int GetSendBufferSize()
        {
            return this.sendBufferSize;
        }

        public void SetSendBufferSize(int value)
        {
            this.sendBufferSize = value;
            if (this.ActiveSocket != null) { this.ActiveSocket.SendBufferLenght = value; };
        }

        //Get or Set the connect timeout.
        //Note: Default value is 5000
        public int GetConnectTimeout()
        {
            return this.connectTimeout;
        }

        public void SetConnectTimeout(int value)
        {
            this.connectTimeout = value;
        }

        //Get or Set the receive timeout.
        //Note: Default value is 5000
        public int GetReceiveTimeout()
        {
            return this.receiveTimeout;
        }

        public void SetReceiveTimeout(int value)
        {
            this.receiveTimeout = value;
        }

        //Get or Set the DataProtocol 
        public Win32DataProtocol GetDataProtocol()
        {
            return this.mDataProtocol;
        }

        public void SetDataProtocol(Win32DataProtocol value)
        {
            this.mDataProtocol = value;
        }

        //Handle of the active socket, -1 if there is none
        public int GetHandle()
        {
            if (this.ActiveSocket == null) { return -1; }
            return this.ActiveSocket.Handle;
        }

        //Clients of the active socket
        public Dictionary<int, IWin32Socket> GetClients()
        {
            if (this.ActiveSocket == null) { return null; }
            return this.ActiveSocket.Clients;
        }

        //Id of the active socket
        public Guid GetId()
        {
            if (this.ActiveSocket == null) { return Guid.Empty; }
            return this.ActiveSocket.Id;
        }

        //Remote end point of the active socket
        public EndPoint GetRemoteEndPoint()
        {
            if (this.ActiveSocket == null) { return null; }
            return this.ActiveSocket.RemoteIp;
        }

        //Local end point of the active socket
        public EndPoint GetLocalEndPoint()
        {
            if (this.ActiveSocket == null) { return null; }
            return this.ActiveSocket.LocalIp;
        }

        //State of the active socket
        public Win32SocketState GetState()
        {
            if (this.ActiveSocket == null) { return Win32SocketState.NotCreated; }
            return this.ActiveSocket.State;
        }

        //True if the active socket is the server socket
        public bool IsServerSocketActive()
        {
            return ReferenceEquals(this.ActiveSocket, this.ServerSocket);
        }
        #endregion [ PUBLIC PROPERTYS ]

        #region [ PRIVATE PROPERTYS ]
        //Internal set the socket's sate 
        internal bool SetSocketState(Win32SocketState state)
        {
            // Throws NullReferenceException when no socket is active.
            this.ActiveSocket.SetState(state);
            return true;
        }
        #endregion [ PRIVATE PROPERTYS ]

        /// <summary>
        /// Try to connect a host in a specific IP
        /// </summary>
        /// <param name="ip">IP address</param>
        /// <param name="port">port</param>
        /// <returns>True if succed</returns>
        public bool Connect(string ip, int port)
        {
            if (this.mDisposed) { return false; }

            // A manager drives either the client or the server socket, never both; switching while
            // one is active raises an error instead.
            if (this.ActiveSocket != null && !ReferenceEquals(this.ActiveSocket, this.ClientSocket))
            {
                this.RaiseError(this.ClientSocket, SocketError.OperationNotSupported);
                return false;
            }

            this.ActiveSocket = this.ClientSocket;
            return this.ClientSocket.Connect(ip, port);
        }

        /// <summary>
        /// Try to connect a host in a specific IPEndPoint
        /// </summary>
        /// <param name="remoteEndPoint">IP address with port</param>
        /// <returns>True if succed</returns>
        public bool ConnectTo(IPEndPoint remoteEndPoint)
        {
            return this.Connect(remoteEndPoint.Address.ToString(), remoteEndPoint.Port);
        }

        /// <summary>
        /// Try to connect a host in a specific IP
        /// </summary>
        /// <param name="ip">IP address</param>
        /// <param name="port">port</param>
        public void ConnectAsync(string ip, int port)
        {
            this.ConnectAsyncCore(new IPEndPoint(IPAddress.Parse(ip), port), null);
        }

        /// <summary>
        /// Try to connect a host in a specific IPEndPoint
        /// </summary>
        /// <param name="remoteEndPoint">IP address with port</param>
        public void ConnectAsyncTo(IPEndPoint remoteEndPoint)
        {
            this.ConnectAsyncCore(remoteEndPoint, null);
        }

        /// <summary>
        /// Try to connect a host in a specific IPEndPoint
        /// </summary>
        /// <param name="remoteEndPoint">IP address with port</param>
        /// <param name="callback">Callback that will be called after the end of the Connect funtion</param>
        public void ConnectAsyncCore(IPEndPoint remoteEndPoint, Win32SocketStateHandler callback)
        {
            if (this.mDisposed) { return; }
            // Runs the synchronous Connect on a thread-pool thread; exceptions there are lost
            // unless EndInvoke is reached through the callback path.
            Win32SocketConnectHandler Invoker = this.Connect;
            if (callback != null)
                Invoker.BeginInvoke(remoteEndPoint.Address.ToString(), remoteEndPoint.Port, new AsyncCallback(Invoker_EndInvoke), callback);
            else
                Invoker.BeginInvoke(remoteEndPoint.Address.ToString(), remoteEndPoint.Port, null, callback);
        }

        /// <summary>
        /// Disconnect a connected host
        /// </summary>
        public bool Disconnect()
        {
            // Blocked only after Dispose has finished, which leaves the flag set; Dispose clears
            // it first so its own disconnect goes through.
            if (this.mDontDispose) { return false; }
            if (this.ActiveSocket == null) { return false; }
            // Clearing the active socket first lets the next Connect or Listen pick either role,
            // and keeps the state change this raises from starting a reconnect or relisten.
            IWin32Socket socket = this.ActiveSocket;
            this.ActiveSocket = null;
            if (socket.Disconnect())
                return true;
            this.ActiveSocket = socket;
            return false;
        }

        /// <summary>
        /// Disconnect a connected host
        /// </summary>
        public void DisconnectAsync(Win32SocketStateHandler callback)
        {
            if (this.mDisposed) { return; }
            Win32SocketDisconnectHandler Invoker = Disconnect;
            if (callback != null)
                Invoker.BeginInvoke(new AsyncCallback(Invoker_EndInvoke), callback);
            else
                Invoker.BeginInvoke(null, callback);
        }

        /// <summary>
        /// Start a listening for any comunication
        /// </summary>
        /// <param name="port"></param>
        public bool Listen(int port)
        {
            // A maxConnection of -1 is passed for listening with no limit on the clients.
            return this.Listen(port, -1);
        }

        /// <summary>
        /// Start a listening for any comunication
        /// </summary>
        /// <param name="port"></param>
        /// <param name="maxConnection"></param>
        private bool Listen(int port, int maxConnection)
        {
            if (this.mDisposed) { return false; }
            if (this.ActiveSocket != null && !(ReferenceEquals(this.ActiveSocket, this.ServerSocket)))
            {
                this.RaiseError(this.ClientSocket, SocketError.OperationNotSupported);
                return false;
            }
            this.ActiveSocket = this.ServerSocket;
            return this.ServerSocket.Listen(port, maxConnection);
        }

        /// <summary>
        /// Try to send a bytes to the host
        /// </summary>
        /// <param name="array">bytes to be send</param>
        public bool SendBytes(byte[] array, int offset, int length)
        {
            if (this.mDisposed) { return false; }
            // Throws NullReferenceException if neither Connect nor Listen has set an active
            // socket; the other send and option calls behave the same way.
            return this.ActiveSocket.Send(array, offset, length);
        }

        /// <summary>
        /// Try to send a bytes to the host
        /// </summary>
        /// <param name="bytes">bytes to be send</param>
        public bool SendBytes(byte[] bytes)
        {
            return this.SendBytes(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Try to send a string to the host
        /// </summary>
        /// <param name="dataToSend">string to be send</param>
        public bool SendString(string dataToSend)
        {
            if (this.mDisposed) { return false; }
            return this.ActiveSocket.Send(dataToSend);
        }

        /// <summary>
        /// Try to send a stream to the host
        /// </summary>
        /// <param name="dataToSend">stream to be send</param>
        public bool SendStream(System.IO.Stream dataToSend)
        {
            if (this.mDisposed) { return false; }
            return this.ActiveSocket.Send(dataToSend);
        }

        /// <summary>
        /// Try to send a string, on asynchronous way to the host
        /// </summary>
        /// <param name="dataToSend">string to be send</param>
        /// <param name="callback">called after the end of send method call</param>
        public void SendStringAsync(string dataToSend, Win32SocketSendHandler callback)
        {
            if (this.mDisposed) { return; }
            this.ActiveSocket.SendAsync(dataToSend, callback);
        }

        /// <summary>
        /// Try to send a bytes, on asynchronous way to the host
        /// </summary>
        /// <param name="dataToSend">bytes to be send</param>
        /// <param name="callback">called after the end of send method call</param>
        public void SendBytesAsync(byte[] dataToSend, Win32SocketSendHandler callback)
        {
            if (this.mDisposed) { return; }
            this.ActiveSocket.SendAsync(dataToSend, callback);
        }

        /// <summary>
        /// Try to set options for the socket
        /// </summary>
        /// <param name="protocolLevel">Level of the protocol</param>
        /// <param name="protocol">Kind of protocol</param>
        /// <param name="data">Data</param>
        public bool SetOption(SocketOptionLevel protocolLevel, SocketOptionName protocol, byte[] data)
        {
            if (this.mDisposed) { return false; }
            return this.ActiveSocket.SetSocketOptions(protocolLevel, protocol, data);
        }

        /// <summary>
        /// Try to set options for the socket
        /// </summary>
        /// <param name="protocolLevel">Level of the protocol</param>
        /// <param name="protocol">Kind of protocol</param>
        /// <param name="value">Value that will be set</param>
        public bool SetIntOption(SocketOptionLevel protocolLevel, SocketOptionName protocol, int value)
        {
            if (this.mDisposed) { return false; }
            return this.ActiveSocket.SetSocketOptions(protocolLevel, protocol, value);
        }

        /// <summary>
        /// Try to set options for the socket
        /// </summary>
        /// <param name="protocolLevel">Level of the protocol</param>
        /// <param name="lingerOption">Linger</param>
        public bool SetLingerOption(SocketOptionLevel protocolLevel, System.NativeCode.Linger lingerOption)
        {
            if (this.mDisposed) { return false; }
            return this.ActiveSocket.SetSocketOptions(protocolLevel, lingerOption);
        }

        /// <summary>
        /// Try to get options from de socket
        /// </summary>
        /// <param name="protocolLevel">Level of the protocol</param>
        /// <param name="protocol">Kind of protocol</param>
        /// <param name="data">Returned value</param>
        public bool GetOption(SocketOptionLevel protocolLevel, SocketOptionName protocol, byte[] data)
        {
            if (this.mDisposed) { return false; }
            return this.ActiveSocket.GetSocketOption(protocolLevel, protocol, data);
        }

        /// <summary>
        /// Try to get options from de socket
        /// </summary>
        /// <param name="protocolLevel">Level of the protocol</param>
        /// <param name="protocol">Kind of protocol</param>
        /// <param name="retval">Returned value</param>
        public bool GetIntOption(SocketOptionLevel protocolLevel, SocketOptionName protocol, ref int retval)
        {
            if (this.mDisposed) { return false; }
            return this.ActiveSocket.GetSocketOption(protocolLevel, protocol, ref retval);
        }

        /// <summary>
        /// Try to get options from de socket
        /// </summary>
        /// <param name="protocolLevel">Level of the protocol</param>
        /// <param name="lingerOption">Returned value</param>
        public bool GetLingerOption(SocketOptionLevel protocolLevel, ref System.NativeCode.Linger lingerOption)
        {
            if (this.mDisposed) { return false; }
            return this.ActiveSocket.GetSocketOption(protocolLevel, ref lingerOption);
        }

        //>> Events <<

        //Invoke the error event
        internal void RaiseError(IWin32Socket Sender, SocketError Error)
        {
            if (this.Error != null)
            {
                this.Error(Sender, Error);
            }
        }

        //Invoke the state changed event
        internal void HandleStateChange(IWin32Socket Sender, Win32SocketState State, ref bool raiseStateChangeEvent)
        {
            // Repeating the current state is ignored, so no events are raised twice for it.
            if (Sender.State != State)
            {
                Win32SocketState origin = Sender.State;
                // The state is stored before StateChanged fires, so handlers read the new state
                // from the sender.
                Sender.SetState(State);
                this.OnStateChanged(Sender, State);
                switch (State)
                {
                    case Win32SocketState.NotCreated:
                        break;
                    case Win32SocketState.Connected:
                        this.OnConnected(Sender);
                        break;
                    case Win32SocketState.Disconnected:
                        if (origin != Win32SocketState.Disconnected) { this.OnDisconnected(Sender); };
                        // Automatic reconnection applies only to the socket still in use, not
                        // disposed, with reconnection enabled; it runs off the calling thread.
                        if (ReferenceEquals(this.ActiveSocket, Sender) && (!Sender.IsDisposed) && this.shouldReconnect)
                        {
                            new SocketAction(this.reConnect).BeginInvoke(Sender, null, null);
                        }
                        break;
                    case Win32SocketState.Listening:
                        this.OnListening(Sender);
                        break;
                    case Win32SocketState.NotListening:
                        if (ReferenceEquals(this.ActiveSocket, Sender) && (!Sender.IsDisposed) && this.shouldReconnect)
                        {
                            new SocketAction(this.reListening).BeginInvoke(Sender, null, null);
                        }
                        break;
                    case Win32SocketState.Accept:
                        // Accept handlers may clear the flag to refuse the incoming client.
                        this.OnAccept(Sender, ref raiseStateChangeEvent);
                        break;
                    case Win32SocketState.Connecting:
                        this.OnConnecting(Sender);
                        break;
                }
            }
        }

        //Invoke the receive event
        internal void HandleReceive(IWin32Socket Sender, byte[] data)
        {
            // The socket's own subscribers, such as a Reader waiting for a reply, are notified
            // before the manager-wide Received event.
            Sender.InvokeDataReceive(Sender, data);
            this.OnReceive(Sender, data);
        }

        //>>Events code<<

        protected virtual void OnStateChanged(IWin32Socket Sender, Win32SocketState State)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(Sender, State);
            }
        }

        protected virtual void OnReceive(IWin32Socket Sender, byte[] data)
        {
            if (this.Received != null)
            {
                this.Received(Sender, data);
            }
        }

        protected virtual void OnAccept(IWin32Socket Sender, ref bool accept)
        {
            if (this.Accepted != null)
            {
                this.Accepted(Sender, ref accept);
            }
        }

        protected virtual void OnConnected(IWin32Socket Sender)
        {
            if (this.Connected != null)
            {
                this.Connected(Sender);
            }
        }

        protected virtual void OnConnecting(IWin32Socket Sender)
        {
            if (this.Connecting != null)
            {
                this.Connecting(Sender);
            }
        }

        protected virtual void OnListening(IWin32Socket Sender)
        {
            if (this.Listening != null)
            {
                this.Listening(Sender);
            }
        }

        protected virtual void OnDisconnected(IWin32Socket Sender)
        {
            if (this.Disconnected != null)
            {
                this.Disconnected(Sender);
            }
        }
        //>>Events code<<
        private void reConnect(IWin32Socket Sender)
        {
            // Waits 3 seconds before retrying, and checks disposal only after the wait so a
            // dispose during the pause stops the retry.
            Thread.Sleep(3000);//time of re connect
            if (this.mDisposed) { return; }
            this.ConnectTo((IPEndPoint)Sender.RemoteIp);
        }

        private void reListening(IWin32Socket Sender)
        {
            if (this.mDisposed) { return; }
            Thread.Sleep(3000);
            // Relistens on the old local port.
            this.Listen(((IPEndPoint)Sender.LocalIp).Port);
        }

        /// <summary>
        /// Callback event Method
        /// </summary>
        private void Invoker_EndInvoke(IAsyncResult ar)
        {
            // Null state means no callback was given, so there is nothing to report.
            if (ar.AsyncState == null) { return; }

            Win32SocketStateHandler refresh = ar.AsyncState as Win32SocketStateHandler;
            IWin32Socket socket = this.ActiveSocket;
            // Reports the state of whichever socket is active when the call completes, or
            // NotCreated if none is.
            refresh(socket, socket == null ? Win32SocketState.NotCreated : socket.State);
        }
        /// <summary>
        /// Calls the funtion WSAStartup, just for Windows only
        /// </summary>
        static private bool WSAStartupOk()
        {
            if (!_WSAStartupOk && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                System.NativeCode.WSADataType WSAData = new System.NativeCode.WSADataType();
                // Requests Winsock version 1.1; a non-zero result means failure, and it will be
                // tried again by the next manager.
                if (System.NativeCode.WSAStartup(0x0101, ref WSAData) == 0)
                { _WSAStartupOk = true; }
                else
                    _WSAStartupOk = false;
            }
            return _WSAStartupOk;
        }

        #region [ IDisposable interface declaration ]
        /// <summary>
        /// Releases resources
        /// </summary>
        public void Dispose()
        {
            if (this.mDisposed) { return; }
            // Marked disposed first so pending reconnect and relisten work stops, and reconnection
            // is switched off before disconnecting so that disconnect does not start a new
            // attempt.
            this.mDisposed = true;
            this.mDontDispose = false;
            this.shouldReconnect = false;
            this.Disconnect();
            this.mDontDispose = true;
        }
        #endregion[ IDisposable interface declaration ]
    }
}
