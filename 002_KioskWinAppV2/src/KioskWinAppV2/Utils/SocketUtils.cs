/*
 * Socket extension helpers. IsConnected passes only when a read poll shows no closed connection
 * and an empty send succeeds. KeepAlive turns on TCP keep-alive with a chosen idle time.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace KioskWinAppV2.Utils
{
    internal static class SocketUtils
    {
        public static bool IsConnected(this Socket socket)
        {
            return socket.IsSocketConnected() && socket.IsNetworkConnected();
        }

        public static void KeepAlive(this Socket socket, int pollSeconds)
        {
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            // The idle time is in milliseconds, so 30 seconds becomes 30000, and probes then
            // repeat every 1 ms.
            SetIOControlKeepAlive(socket, (uint)(pollSeconds * 1000), 1);
        }

        private static bool IsNetworkConnected(this Socket socket)
        {
            try
            {
                return socket.Send(Array.Empty<byte>()) == 0;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static bool IsSocketConnected(this Socket socket)
        {
            try
            {
                // A readable socket with no bytes available means the peer has closed the
                // connection.
                return !(socket.Poll(1, SelectMode.SelectRead) && socket.Available == 0);
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static void SetIOControlKeepAlive(Socket socket, uint time, uint interval)
        {
            var size = Marshal.SizeOf<uint>(time);
            // Holds three uints in order: on/off flag, idle time and probe interval, the layout
            // KeepAliveValues expects. A time of zero turns keep-alive off.
            var keepAlive = new byte[size * 3];

            BitConverter.GetBytes((uint) (time == 0 ? 0 : 1)).CopyTo(keepAlive, 0);
            BitConverter.GetBytes(time).CopyTo(keepAlive, size);
            BitConverter.GetBytes(interval).CopyTo(keepAlive, size * 2);

            socket.IOControl(IOControlCode.KeepAliveValues, keepAlive, null);
        }
    }
}
