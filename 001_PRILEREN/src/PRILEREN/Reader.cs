using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace PRILEREN
{
    /// <summary>
    /// Represents an ZalsaLin using the old interface
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ProgId("ZalsaLin")]
    [ComVisible(true)]
    public class Reader : IReader
    {
        /// <summary>
        /// A human readable name used to indentify the reader
        /// </summary>
        private string name;
        /// <summary>
        /// Read-only; the name is fixed at construction and is the key used by the name lookups in
        /// ReaderCollection.
        /// </summary>
        public string Name { get { return this.name; } }
        /// <summary>
        /// A Win32 socket representing the reader
        /// </summary>
        internal IWin32Socket ReaderSocket;
        /// <summary>
        /// A COM Port representing the reader
        /// </summary>
        internal SerialPort Port;
        /// <summary>
        /// The data protocol used by the Win32 socket
        /// </summary>
        private Win32DataProtocol dataProtocol;

        /// <summary>
        /// The type of communication (IP or COM)
        /// </summary>
        private CommunicationType type;
        /// <summary>
        /// Auto-reset so that one successful wait consumes the signal; SendData also resets it
        /// before each send so a late reply to an earlier command is not taken as this one's
        /// answer.
        /// </summary>
        private AutoResetEvent readDataReceive = new AutoResetEvent(false);
        private byte[] bytesReceive;
        private ArrayList bytesArray = new ArrayList();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Name">Name of the reader</param>
        /// <param name="socket">Socket associated with the reader</param>
        /// <param name="DataProtocol">Type of data protocol used in Win32 Sockets</param>
        /// <param name="serialPort">Serial Port associated with the reader</param>
        /// <param name="type">Type of comunication used</param>
        internal Reader(string Name, IWin32Socket socket, Win32DataProtocol DataProtocol, SerialPort serialPort, CommunicationType type)
        {
            this.name = Name;
            this.dataProtocol = DataProtocol;
            this.ReaderSocket = socket;
            this.Port = serialPort;
            this.type = type;
            // Only network readers subscribe here; serial readers have no socket and get their
            // replies through HandleDataReceived instead.
            if (socket != null)
            {
                socket.DataReceive += new Win32SocketReceiveHandler(_socket_DataReceive);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Reader()
        {
            // Removes the handler so the socket stops calling back into this reader.
            this.UnsubscribeDataReceive();
        }

        /// <summary>
        /// Get the data received by the ZalsaLin
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        internal void HandleDataReceived(object sender, byte[] data)
        {
            this.bytesReceive = data;
            // A null payload is stored but does not wake the waiting sender, so SendData keeps
            // waiting until the timeout.
            if (this.bytesReceive != null)
                this.readDataReceive.Set();
        }

        /// <summary>
        /// Get the data received by the ZalsaLin
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        private void _socket_DataReceive(IWin32Socket sender, byte[] data)
        {
            this.bytesReceive = data;
            if (this.bytesReceive != null)
                this.readDataReceive.Set();
        }

        /// <summary>
        /// Transmite data to the ZalsaLin
        /// </summary>
        /// <param name="ReaderId">1-20</param>
        /// <param name="CommandId">Command</param>
        /// <param name="Parameter">Parameters</param>
        /// <param name="ReturnValue">Results from reader</param>
        /// <param name="TimeOut">Time Out in milli-seconds</param>
        /// <returns>True if succeed</returns>
        public bool SendData(byte ReaderId, byte CommandId, string Parameter, out string ReturnValue, int TimeOut)
        {
            // ReturnValue is always assigned first, so callers see an empty string on every
            // failure path.
            ReturnValue = "";
            bytesArray.Clear();
            this.bytesReceive = null;
            // Clearing the last reply and the signal before sending makes the wait below apply
            // only to data that arrives after this command.
            this.readDataReceive.Reset();

            byte[] bytes = null;
            if (this.type == CommunicationType.Tcp_Ip)
            {
                // The command byte is sent as the first character, followed by the parameter text,
                // and the whole is framed for the given reader id.
                bytes = PacketFraming.FrameEncoder.BuildFrame(ReaderId, Encoding.GetEncoding(Utility.DecodeBase64Unicode("aQBzAG8ALQA4ADgANQA5AC0AOQA=")).GetBytes((char)CommandId + Parameter));
                this.ReaderSocket.Send(bytes);
            }
            else if (this.type == CommunicationType.SerialPort)
            {
                // Stale bytes in either direction are dropped so the reply read back belongs to
                // this command.
                this.Port.DiscardInBuffer();
                this.Port.DiscardOutBuffer();
                bytes = PacketFraming.FrameEncoder.BuildFrame(ReaderId, Encoding.GetEncoding(Utility.DecodeBase64Unicode("aQBzAG8ALQA4ADgANQA5AC0AOQA=")).GetBytes((char)CommandId + Parameter));
                this.Port.Write(bytes, 0, bytes.Length);
            }

            // The wait length is in milliseconds; a type other than Tcp_Ip or Serial sends nothing
            // and simply waits out the timeout.
            if (this.readDataReceive.WaitOne(TimeOut, false))
            {
                byte[] response = this.bytesReceive;
                // Read back as a frame: byte 0 must echo the reader id, byte 2 holds the frame
                // length, and the payload starts at byte 3.
                if (response == null || response.Length < 3 || response[0] != ReaderId) return false;
                int frameLength = response[2];
                // The length counts the 3 header bytes, so for example a length of 8 yields a
                // 5-byte payload starting at offset 3.
                if (frameLength < 3 || frameLength > response.Length) return false;
                ReturnValue = Encoding.GetEncoding(Utility.DecodeBase64Unicode("aQBzAG8ALQA4ADgANQA5AC0AOQA=")).GetString(response, 3, frameLength - 3);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stop listening to the data received by the socket
        /// </summary>
        internal void UnsubscribeDataReceive()
        {
            // Mirrors the constructor: a new delegate over the same method removes the handler
            // added there.
            if (this.ReaderSocket != null)
            {
                this.ReaderSocket.DataReceive -= new Win32SocketReceiveHandler(_socket_DataReceive);
            }
        }
    }
}
