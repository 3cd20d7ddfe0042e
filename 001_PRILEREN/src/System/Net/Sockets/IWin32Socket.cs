#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Transport;

#endregion

namespace System.Net.Sockets
{
    [ComVisible(false)]
    public abstract partial class IWin32Socket : IDisposable
    {
        #region IDisposable Members

        /// <summary>
        /// Backing delegate for DataReceive. It is only changed through the synchronized add and
        /// remove accessors below.
        /// </summary>
        private Win32SocketReceiveHandler _dataReceive;
        private bool _disposed;
        internal DateTime LastActivity = default(DateTime);
        internal SocketManager Connection;
        internal EndPoint RemoteEndPoint = new IPEndPoint(0, 0);
        internal EndPoint LocalEndPoint = new IPEndPoint(0, 0);
        /// <summary>
        /// -1 means no native socket is attached yet. Every option getter and setter passes this
        /// value straight to Winsock.
        /// </summary>
        internal int SocketHandle = -1;

        /// <summary>
        /// Keyed by an int. Nothing in this file adds to it; the getter hands out the live
        /// dictionary, not a copy.
        /// </summary>
        private Dictionary<int, IWin32Socket> _clients = new Dictionary<int, IWin32Socket>();
        internal Guid _id = Guid.NewGuid();
        internal Win32SocketState CurrentState;

        /// <summary>
        /// Gets Socket Handle 
        /// </summary>
        public int Handle
        {
            get
            {
                return SocketHandle;
            }
        }

        /// <summary>
        /// Represents the method that will handle Win32Socket events.
        /// </summary>
        public virtual event Win32SocketReceiveHandler DataReceive
        {
            // Synchronized locks on this instance, so adding and removing handlers are serialized
            // with each other and with any other synchronized member of the same object.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _dataReceive += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _dataReceive -= value;
            }
        }

        /// <summary>
        /// Gets Client Sockets
        /// </summary>
        public virtual Dictionary<int, IWin32Socket> Clients
        {
            get
            {
                return _clients;
            }
        }

        /// <summary>
        /// Gets Unique socket identtificator.
        /// </summary>
        public Guid Id
        {
            get { return _id; }
        }

        internal virtual void InvokeDataReceive(IWin32Socket socket, byte[] data)
        {
            // With no subscribers, received data is dropped without any notice. The field is read
            // once, so a handler leaving on another thread cannot empty it between check and call.
            _dataReceive?.Invoke(socket, data);
        }
        /// <summary>
        /// Gets socket dispose status.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return _disposed;
            }
        }

        /// <summary>
        /// Gets IP destination
        /// </summary>
        public virtual EndPoint RemoteIp
        {
            get
            {
                return RemoteEndPoint;
            }
        }

        /// <summary>
        /// Gets local IP
        /// </summary>
        public virtual EndPoint LocalIp
        {
            get
            {
                return LocalEndPoint;
            }
        }

        /// <summary>
        /// Gets or Sets Receive Buffer Lenght.
        /// </summary>
        public int ReceiveBufferLenght
        {
            get
            {
                // The -1 is kept when getsockopt fails, so a failed read shows up as -1 rather
                // than as an exception.
                int value = -1;
                GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, ref value);
                return value;
            }
            set
            {
                SetSocketOptions(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, value);
            }
        }

        /// <summary>
        /// Gets or Sets Send Buffer Lenght.
        /// </summary>
        public int SendBufferLenght
        {
            get
            {
                int value = -1;
                GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, ref value);
                return value;
            }
            set
            {
                SetSocketOptions(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, value);
            }
        }

        /// <summary>
        /// Gets or Sets Send TimeOut.
        /// </summary>
        public int SendTimeOut
        {
            get
            {
                int value = -1;
                GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, ref value);
                return value;
            }
            set
            {
                SetSocketOptions(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, value);
            }
        }

        /// <summary>
        /// Gets or Sets Receive TimeOut.
        /// </summary>
        public int ReceiveTimeOut
        {
            get
            {
                int value = -1;
                GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, ref value);
                return value;
            }
            set
            {
                SetSocketOptions(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, value);
            }
        }

        /// <summary>
        /// The base version always reports success; derived classes may override it to refuse a
        /// state change.
        /// </summary>
        internal virtual bool SetState(Win32SocketState state)
        {
            CurrentState = state;
            return true;
        }

        #endregion

        /// <summary>
        /// Gets or Sets AutoConnection flag
        /// </summary>
        public abstract bool AutoConnection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets socket State
        /// </summary>
        public abstract Win32SocketState State
        {
            get;
        }

        /// <summary>
        /// Destroy Socket
        /// </summary>
        public virtual void Dispose()
        {
            // Only sets the flag; no native handle is closed here, so derived classes must release
            // their own resources.
            _disposed = true;
        }



        /// <summary>
        /// Sends data to destination
        /// </summary>
        /// <param name="m_data"></param>
        /// <returns></returns>
        public bool Send(byte[] m_data)
        {
            // A null array throws on Length before any native call is made.
            return Send(m_data, 0, m_data.Length);
        }

        /// <summary>
        /// Sends text to destination
        /// </summary>
        /// <param name="text">Text to transfer</param>
        /// <returns>Succeded</returns>
        public bool Send(string text)
        {
            // The encoding name is resolved through Utility.DecodeBase64Unicode on every call.
            // SendAsync(string) uses the same name, so both paths produce the same bytes.
            byte[] buffer = Encoding.GetEncoding(Utility.DecodeBase64Unicode("aQBzAG8ALQA4ADgANQA5AC0AOQA=")).GetBytes(text);
            return Send(buffer, 0, buffer.Length);
        }

        public bool Send(IO.Stream stream)
        {
            // The stream is sent in chunks of up to 20000 bytes through one reused buffer. Each
            // Send must be done with the bytes before the next Read overwrites them.
            byte[] bfr = new byte[20000];
            int lenght = 0;
            bool send = true;
            // An empty stream sends nothing and returns true.
            while ((lenght = stream.Read(bfr, 0, bfr.Length)) > 0)
            {
                // Once a chunk fails, the result stays false, but the remaining chunks are still
                // read and sent. For example, 45000 bytes go as 20000, 20000 and 5000.
                send &= Send(bfr, 0, lenght);
            }
            return send;
        }

        /// <summary>
        /// Sends text to destination asynchronously
        /// </summary>
        /// <param name="text">Text to transfer</param>
        /// <param name="callback">Status of text transport. If sending was succeded then result is true.</param>
        public void SendAsync(string text, Win32SocketSendHandler callback)
        {

            SendAsync(Encoding.GetEncoding(Utility.DecodeBase64Unicode("aQBzAG8ALQA4ADgANQA5AC0AOQA=")).GetBytes(text), callback);
        }

        /// <summary>
        /// Sends data to destination asynchronously
        /// </summary>
        /// <param name="data">Byte array to transfer</param>
        /// <param name="callback">Status of text transport. If sending was succeded then result is true.</param>
        public void SendAsync(byte[] data, Win32SocketSendHandler callback)
        {
            // BeginInvoke runs SendAsyncEx on a thread-pool thread. The caller returns at once,
            // and no completion callback or state is passed to BeginInvoke.
            Win32AsyncSendHandler handler = new Win32AsyncSendHandler(SendAsyncEx);
            handler.BeginInvoke(this, callback, data, null, null);
        }

        void SendAsyncEx(IWin32Socket sock, Win32SocketSendHandler callback, byte[] data)
        {
            bool sent = Send(data);
            // Callback is optional; when it is null the send simply happens with no notification.
            if (callback != null)
            {
                callback(this, sent);
            }
        }

        /// <summary>
        /// Sets to desired options for sockets
        /// </summary>
        /// <param name="optionLevel">Option Level. SocketOptionLevel.Socket ...</param>
        /// <param name="optionName">Option Name. SocketOptionName.ReceiveTimeout ...</param>
        /// <param name="optionValue">Option Value</param>
        /// <returns>Operation was succeeded or not.</returns>
        public bool SetSocketOptions(SocketOptionLevel optionLevel, SocketOptionName optionName, byte[] optionValue)
        {
            // A null array is passed with length 0.
            return (NativeCode.setsockopt(Handle, (int)optionLevel, (int)optionName, optionValue, optionValue != null ? optionValue.Length : 0) == 0);
        }

        /// <summary>
        /// Sets to desired options for sockets
        /// </summary>
        /// <param name="optionLevel">Option Level. SocketOptionLevel.Socket ...</param>
        /// <param name="optionName">Option Name. SocketOptionName.ReceiveTimeout ...</param>
        /// <param name="optionValue">Option Value</param>
        /// <returns>Operation was succeeded or not.</returns>
        public bool SetSocketOptions(SocketOptionLevel optionLevel, SocketOptionName optionName, int optionValue)
        {
            // 4 is the size of an int, the width Winsock expects for integer options.
            return (NativeCode.setsockopt(Handle, (int)optionLevel, (int)optionName, ref optionValue, 4) == 0);
        }

        /// <summary>
        /// Sets to desired options for sockets
        /// </summary>
        /// <param name="optionLevel">Option Level. SocketOptionLevel.Socket ...</param>
        /// <param name="optionValue">Option Value</param>
        /// <returns>Operation was succeeded or not.</returns>
        public bool SetSocketOptions(SocketOptionLevel optionLevel, NativeCode.Linger optionValue)
        {
            // 4 bytes matches Linger's two shorts.
            const int si_data_size = 4;
            int dw = NativeCode.setsockopt(Handle, (int)optionLevel, NativeCode.SO_LINGER, ref optionValue, si_data_size);
            return dw == 0;
        }

        /// <summary>
        /// Gets to specified options for sockets
        /// </summary>
        /// <param name="optionLevel">Option Level. SocketOptionLevel.Socket ...</param>
        /// <param name="optionName">Option Name. SocketOptionName.ReceiveTimeout ...</param>
        /// <param name="optionValue">Option Value</param>
        /// <returns>Operation was succeeded or not.</returns>
        public bool GetSocketOption(SocketOptionLevel optionLevel, SocketOptionName optionName, ref int optionValue)
        {
            // Passed by ref because getsockopt treats it as in/out: buffer size in, bytes written
            // out.
            int si_data_size = 4;

            return NativeCode.getsockopt(Handle, (int)optionLevel, (int)optionName, ref optionValue, ref si_data_size) == 0;
        }
        /// <summary>
        /// Gets to specified options for sockets
        /// </summary>
        /// <param name="optionLevel">Option Level. SocketOptionLevel.Socket ...</param>
        /// <param name="optionValue">Option Value</param>
        /// <returns>Operation was succeeded or not.</returns>
        public bool GetSocketOption(SocketOptionLevel optionLevel, ref NativeCode.Linger optionValue)
        {
            // Same 4-byte size as the setter, matching the two-short Linger layout.
            int si_data_size = 4;
            return NativeCode.getsockopt(Handle, (int)optionLevel, NativeCode.SO_LINGER, ref optionValue, ref si_data_size) == 0;
        }

        /// <summary>
        /// Gets to specified options for sockets
        /// </summary>
        /// <param name="optionLevel">Option Level. SocketOptionLevel.Socket ...</param>
        /// <param name="optionName">Option Name. SocketOptionName.ReceiveTimeout ...</param>
        /// <param name="optionValue">Option Value</param>
        /// <returns>Operation was succeeded or not.</returns>
        public bool GetSocketOption(SocketOptionLevel optionLevel, SocketOptionName optionName, byte[] optionValue)
        {
            // The array length sets the most bytes getsockopt may write. A null array throws here.
            int lenght = optionValue.Length;

            return NativeCode.getsockopt(Handle, (int)optionLevel, (int)optionName, optionValue, ref lenght) == 0;
        }


        /// <summary>
        /// Connects to destination
        /// </summary>
        /// <param name="IpAddress"></param>
        /// <param name="Port"></param>
        /// <returns></returns>
        public abstract bool Connect(string IpAddress, int Port);

        /// <summary>
        /// Connects to Destination
        /// </summary>
        /// <param name="host">EndPoints</param>
        /// <returns>Operation is sucessed?</returns>
        public abstract bool Connect(IPEndPoint host);

        /// <summary>
        /// Connects Asynchronously
        /// </summary>
        /// <param name="host">Host IpEndPoint</param>
        public abstract void ConnectAsync(IPEndPoint host);

        /// <summary>
        /// Connects Asynchronously
        /// </summary>
        /// <param name="host">Host IpEndPoint</param>
        /// <param name="StateHandler"></param>
        public abstract void ConnectAsync(IPEndPoint host, Win32SocketStateHandler StateHandler);

        /// <summary>
        /// Close connection
        /// </summary>
        /// <returns></returns>
        public abstract bool Disconnect();

        /// <summary>
        /// Disconnects
        /// </summary>
        /// <param name="StateHandler"></param>
        /// <returns></returns>
        public abstract bool DisconnectAsync(Win32SocketStateHandler StateHandler);

        /// <summary>
        /// Listen incoming connections
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public abstract bool Listen(int port);
        /// <summary>
        /// Listen incoming connections
        /// </summary>
        /// <param name="port"></param>
        /// <param name="maxConnection"></param>
        /// <returns></returns>
        public abstract bool Listen(int port, int maxConnection);

        /// <summary>
        /// Receives data
        /// </summary>
        /// <param name="buffer">Buffer for the received data.</param>
        /// <param name="offset"></param>
        /// <param name="lenght"></param>
        /// <returns></returns>
        public abstract int Receive(byte[] buffer, int offset, int lenght);

        /// <summary>
        /// Receive data from specified host.
        /// </summary>
        /// <param name="buffer">Buffer for the received data.</param>
        /// <param name="offset">The location in the byte array to store the received data.</param>
        /// <param name="lenght"></param>
        /// <returns>Number of bytes received.</returns>
        public abstract int ReceiveFrom(byte[] buffer, int offset, int lenght);

    }
}
