using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Transport;

namespace PRILEREN
{
    /// <summary>
    /// Raised with the Reader just added to Readers or just taken out of it.
    /// </summary>
    public delegate void ReaderConnectionHandler(IReader reader);

    /// <summary>
    /// ReaderId is the frame's first byte; Data is the payload, or the whole frame when its length
    /// byte does not fit it.
    /// </summary>
    public delegate void ReaderDataHandler(IReader Reader, byte ReaderId, byte[] Data);

    public delegate void ReaderTextHandler(IReader Reader, byte ReaderId, string Data);

    /// <summary>
    /// Opens the link to the readers: as a TCP client (Connect), as a TCP server that readers
    /// connect to (Listen), or on a serial port (OpenPort). Each connection is one Reader in
    /// Readers, named by its address (IP, or IP:port for a reader that connected in) or port name;
    /// Readers is locked while it changes.
    /// Frames run from STX to ETX; each one goes to its Reader (the answer SendData waits for)
    /// and is raised as OnReceviceData and OnReceviceText.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ProgId("Prileren.ReaderManager")]
    [ComSourceInterfaces(typeof(IReaderManagerEvent))]
    [ComVisible(true)]
    public class ReaderManager : IReaderManager
    {
        public event ReaderConnectionHandler OnConnected;
        public event ReaderConnectionHandler OnDisconnected;
        public event ReaderDataHandler OnReceviceData;
        public event ReaderTextHandler OnReceviceText;

        private readonly ReaderCollection readers = new ReaderCollection();
        /// <summary>
        /// One STX (2) / ETX (3) protocol object is shared by the socket manager and the serial
        /// read loop.
        /// </summary>
        private readonly Win32DataProtocol dataProtocol = new Win32DataProtocol(new byte[] { 2 }, new byte[] { 3 });
        private SocketManager socketManager;
        private SerialPort serialPort;
        private ConnectionType connectionType = ConnectionType.Client;
        private CommunicationType communicationType = CommunicationType.Tcp_Ip;

        public bool Connect(string IpAddress, int Port)
        {
            // Close first, so only one link, socket or serial, is ever open and the settings below
            // describe the new one.
            Close();
            connectionType = ConnectionType.Client;
            communicationType = CommunicationType.Tcp_Ip;
            return CreateSocketManager().Connect(IpAddress, Port);
        }

        public bool Listen(int Port)
        {
            Close();
            connectionType = ConnectionType.Server;
            communicationType = CommunicationType.Tcp_Ip;
            SocketManager manager = CreateSocketManager();
            // Without this, the accept loop closes every incoming connection at once.
            manager.SetIsAcceptEnabled(true);
            return manager.Listen(Port);
        }

        /// <summary>
        /// Opens the port at 8N1 and reads it on a thread of its own.
        /// </summary>
        public bool OpenPort(string ComPortName, int Baudrate)
        {
            Close();
            connectionType = ConnectionType.Client;
            communicationType = CommunicationType.SerialPort;
            // The 500 ms read timeout lets the read loop wake regularly and see IsOpen turn false
            // after Close.
            SerialPort port = new SerialPort(ComPortName, Baudrate, Parity.None, 8, StopBits.One) { ReadTimeout = 500 };
            try
            {
                port.Open();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                return false;
            }
            // Set only after Open succeeded, so IsReady and Close never see a port that failed to
            // open.
            serialPort = port;
            Reader reader = new Reader(ComPortName, null, dataProtocol, port, CommunicationType.SerialPort);
            lock (readers)
                readers.AddReader(reader);
            new Thread(SerialReadLoop) { IsBackground = true, Name = "ReaderManager " + ComPortName }.Start(reader);
            OnConnected?.Invoke(reader);
            return true;
        }

        public bool Close()
        {
            // Each field is taken and cleared before its object is shut, so a second Close finds
            // nothing and returns false.
            SocketManager manager = socketManager;
            socketManager = null;
            if (manager != null)
                manager.Dispose();
            SerialPort port = serialPort;
            serialPort = null;
            if (port != null)
            {
                port.Close();
                // The serial Reader was added under the port name in OpenPort.
                Reader reader = readers[port.PortName];
                if (reader != null)
                    Remove(reader);
            }
            // True only when there was a link to close.
            return manager != null || port != null;
        }

        public bool IsReady
        {
            get
            {
                // A serial link decides on its own; for sockets both Connected and Listening count
                // as ready.
                if (serialPort != null)
                    return serialPort.IsOpen;
                SocketManager manager = socketManager;
                if (manager == null)
                    return false;
                Win32SocketState state = manager.GetState();
                return state == Win32SocketState.Connected || state == Win32SocketState.Listening;
            }
        }

        public ConnectionType ConnectionType
        {
            get { return connectionType; }
        }

        public CommunicationType CommunicationType
        {
            get { return communicationType; }
        }

        public ReaderCollection Readers
        {
            get { return readers; }
        }

        private SocketManager CreateSocketManager()
        {
            // This also becomes the current manager, so a later Close disposes it.
            SocketManager manager = new SocketManager(SocketType.Stream, SocketOptionLevel.Tcp);
            manager.SetDataProtocol(dataProtocol);
            manager.Connected += Socket_Connected;
            manager.Disconnected += Socket_Disconnected;
            manager.Received += Socket_Received;
            socketManager = manager;
            return manager;
        }

        private void Socket_Connected(IWin32Socket sender)
        {
            IPEndPoint remote = (IPEndPoint)sender.RemoteIp;
            // As a server several readers can come from one address, so the port is part of the
            // name; as a client the IP alone is used.
            string name = connectionType == ConnectionType.Server ? remote.ToString() : remote.Address.ToString();
            Reader reader = new Reader(name, sender, dataProtocol, null, CommunicationType.Tcp_Ip);
            lock (readers)
                readers.AddReader(reader);
            OnConnected?.Invoke(reader);
        }

        private void Socket_Disconnected(IWin32Socket sender)
        {
            // Sockets are matched by reference; one that is not in Readers is ignored.
            Reader reader = Find(sender);
            if (reader != null)
                Remove(reader);
        }

        private void Socket_Received(IWin32Socket sender, byte[] data)
        {
            Reader reader = Find(sender);
            if (reader != null)
                RaiseReceive(reader, data);
        }

        /// <summary>
        /// Runs until the port is closed or fails. Bytes build up in received, and CheckData is
        /// called until it returns null, so one read can yield several frames.
        /// </summary>
        private void SerialReadLoop(object state)
        {
            Reader reader = (Reader)state;
            SerialPort port = reader.Port;
            ArrayList received = new ArrayList();
            byte[] buffer = new byte[1024];
            while (port.IsOpen)
            {
                int count;
                try
                {
                    count = port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    // A timeout is only the 500 ms poll; loop round to recheck IsOpen.
                    continue;
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is ObjectDisposedException)
                {
                    // The thread just ends here; the serial Reader is removed by Close, not by
                    // this loop.
                    break;
                }
                for (int i = 0; i < count; i++)
                    received.Add(buffer[i]);
                byte[] frame;
                while ((frame = dataProtocol.CheckData(received)) != null)
                {
                    // The Reader sees the frame before the events are raised.
                    reader.HandleDataReceived(port, frame);
                    RaiseReceive(reader, frame);
                }
            }
        }

        /// <summary>
        /// A frame is reader id, command, length (payload + 3), payload and checksum; a frame of
        /// another shape is handed on whole.
        /// </summary>
        private void RaiseReceive(Reader reader, byte[] frame)
        {
            if (frame.Length == 0)
                return;
            byte[] data = frame;
            // For example, frame 05 10 06 41 42 43 7F has length byte 6, giving 3 payload bytes
            // from index 3 (41 42 43). A length byte under 3 or past the frame's end leaves the
            // frame whole.
            if (frame.Length >= 3 && frame[2] >= 3 && frame[2] <= frame.Length)
            {
                data = new byte[frame[2] - 3];
                Array.Copy(frame, 3, data, 0, data.Length);
            }
            // frame[0] is the reader id in either case.
            OnReceviceData?.Invoke(reader, frame[0], data);
            OnReceviceText?.Invoke(reader, frame[0], Encoding.GetEncoding(Utility.DecodeBase64Unicode("aQBzAG8ALQA4ADgANQA5AC0AOQA=")).GetString(data));
        }

        private Reader Find(IWin32Socket socket)
        {
            // Locked so a connect or disconnect on another thread cannot change the list
            // mid-search.
            lock (readers)
                foreach (Reader reader in readers.readers)
                    if (ReferenceEquals(reader.ReaderSocket, socket))
                        return reader;
            return null;
        }

        private void Remove(Reader reader)
        {
            lock (readers)
                readers.RemoveReader(reader);
            // OnDisconnected is raised after removal, so handlers see Readers without this reader.
            reader.UnsubscribeDataReceive();
            OnDisconnected?.Invoke(reader);
        }
    }
}
