#region

using System.Runtime.InteropServices;
using System.Threading;

#endregion

namespace System
{
    [ComVisible(false)]
    public partial class NativeCode
    {
        /// <summary>
        /// Library-level error and event codes. These are separate from Winsock error numbers such
        /// as WSAEWOULDBLOCK.
        /// </summary>
        public const short NETEVENT_ERROR = 100;
        public const short READ_ERROR = 101;
        public const short CONNECT_ERROR = 102;
        public const short CLOSE_ERROR = 103;
        public const short WRITE_ERROR = 104;
        public const short CONNON_ERROR = 105;
        public const short CONNECT_EVENT = 0;
        public const short ACCEPT_EVENT = 1;
        public const short CLOSE_EVENT = 2;
        /// <summary>
        /// Bit positions for network events. Each FD_ mask below equals 1 shifted by its bit, e.g.
        /// FD_CLOSE_BIT 5 gives FD_CLOSE 32 and FD_CONNECT_BIT 4 gives FD_CONNECT 16.
        /// </summary>
        public const short FD_READ_BIT = 0;
        public const short FD_WRITE_BIT = 1;
        public const short FD_OOB_BIT = 2;
        public const short FD_ACCEPT_BIT = 3;
        public const short FD_CONNECT_BIT = 4;
        public const short FD_CLOSE_BIT = 5;
        public const short FD_QOS_BIT = 6;
        public const short FD_GROUP_QOS_BIT = 7;
        public const short AF_INET = 2;
        public const int FD_CLOSE = 32;
        public const int FD_CONNECT = 16;
        public const int FD_READ = 1;
        public const int FD_WRITE = 2;
        public const int FD_ACCEPT = 8;
        public const short GWL_WNDPROC = -4;
        /// <summary>
        /// Sizes in bytes of the native structs. sockaddr is 2 + 2 + 4 + 8 = 16, matching the
        /// sockaddr struct below.
        /// </summary>
        public const short hostent_size = 16;
        public const int INADDR_NONE = -1;
        public const short INVALID_SOCKET = -1;
        public const short IPPROTO_TCP = 6;
        public const short IPPROTO_UDP = 17;
        public const short PF_INET = 2;
        public const int SO_LINGER = 128;
        public const short SOCK_STREAM = 1;
        public const short SOCK_DGRAM = 2;
        public const short sockaddr_size = 16;
        public const short SOCKET_ERROR = -1;
        /// <summary>
        /// 65535 is 0xFFFF, the Winsock level for socket-wide options.
        /// </summary>
        public const int SOL_SOCKET = 65535;
        public const short WINSOCKMSG = 1025;
        public const int WSAEWOULDBLOCK = 10035;
        public const short WSA_DESCRIPTIONLEN = 256;
        /// <summary>
        /// Each array size is its length constant plus one for the terminating character: 256 + 1 =
        /// 257 and 128 + 1 = 129.
        /// </summary>
        public const int WSA_DescriptionSize = 257;
        public const short WSA_SYS_STATUS_LEN = 128;
        public const int WSA_SysStatusSize = 129;
        public const short WSA_WAIT_TIMEOUT = 258;
        /// <summary>
        /// Command for ioctlsocket that reports how many bytes are waiting to be read.
        /// </summary>
        public const int FIONREAD = 1074030207;

        [DllImport("User32.dll", EntryPoint = "SetParent")]
        public static extern IntPtr SetParent(IntPtr child, IntPtr parent);

        [DllImport("user32.dll", EntryPoint = "SetActiveWindow")]
        public static extern int SetActiveWindow(IntPtr hwnd);

        [DllImport("KERNEL32", EntryPoint = "GetLastError")]
        public static extern int GetLastError();

        [DllImport("Kernel32.dll", EntryPoint = "CreateMutexW", CharSet = CharSet.Unicode)]
        public static extern int CreateMutex(IntPtr IpMutexAttribute, bool InitialOwner, string MutexName);

        [DllImport("Ws2_32.dll", EntryPoint = "getsockname")]
        public static extern int getsockname(int s, byte[] name, ref int namelen);

        [DllImport("Kernel32", EntryPoint = "GetExitCodeThread", SetLastError = true)]
        public static extern bool GetExitCodeThread(int threadId, out int lpExitCode);

        [DllImport("Kernel32", EntryPoint = "TerminateThread", SetLastError = true)]
        public static extern int TerminateThread(int threadId, int lpExitCode);

        [DllImport("Kernel32", EntryPoint = "GetCurrentThreadId", SetLastError = true)]
        public static extern int GetCurrentThreadId();

        /// <summary>
        /// The native thread calls back through the ThreadRoutine delegate. The caller must keep
        /// that delegate referenced until the thread ends, or the garbage collector may free it
        /// while it is still in use.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "CreateThread")]
        internal static extern int CreateThread(byte[] lpThreadAttributes, uint dwStackSize, ThreadRoutine lpStartAddress, Win32ThreadStart lpParameter, uint dwCreationFlags, out int lpThreadId);

        [DllImport("Kernel32", EntryPoint = "ExitThread")]
        public static extern void ExitThread(int dwExitCode);

        [DllImport("Ws2_32.dll", EntryPoint = "select")]
        public static extern int select(int nfds, int[] readfds, int[] writefds, int[] exceptfds, int[] timeval);

        /// <summary>
        /// Takes the previous window procedure as an int, the value SetWindowLong returns.
        /// </summary>
        [DllImport("user32", EntryPoint = "CallWindowProcA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CallWindowProc(int lpPrevWndFunc, int hwnd, int Msg, int wParam, int lParam);

        [DllImport("Ws2_32.dll", EntryPoint = "bind", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int bind(int s, byte[] name, int namelen);

        [DllImport("Kernel32.dll", EntryPoint = "CancelIo", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool CancelIo(int file);

        [DllImport("Ws2_32.dll", EntryPoint = "listen", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int listen(int s, int backlog);

        [DllImport("Ws2_32.dll", EntryPoint = "closesocket", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int closesocket(int s);

        [DllImport("Ws2_32.dll", EntryPoint = "accept", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int accept(int s, byte[] addr, ref int addrlen);

        /// <summary>
        /// Named Connect here; it maps to the Winsock connect entry point.
        /// </summary>
        [DllImport("Ws2_32.dll", EntryPoint = "connect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int Connect(int s, byte[] addr, int namelen);

        [DllImport("Ws2_32.dll", EntryPoint = "gethostbyname", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr gethostbyname([MarshalAs(UnmanagedType.VBByRefStr)] ref string host_name);

        [DllImport("Ws2_32.dll", EntryPoint = "getsockopt", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int getsockopt(int s, int Level, int optname, byte[] optval, ref int optlen);

        [DllImport("Ws2_32.dll", EntryPoint = "getsockopt", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int getsockopt(int s, int Level, int optname, ref int optval, ref int optlen);

        [DllImport("Ws2_32.dll", EntryPoint = "getsockopt", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int getsockopt(int s, int Level, int optname, ref Linger linger, ref int optlen);

        [DllImport("Ws2_32.dll", EntryPoint = "htons", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern short htons(int hostshort);

        [DllImport("Ws2_32.dll", EntryPoint = "inet_addr", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int inet_addr([MarshalAs(UnmanagedType.VBByRefStr)] ref string cp);

        [DllImport("Ws2_32.dll", EntryPoint = "inet_ntoa", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int inet_ntoa(int inn);

        [DllImport("kernel32", EntryPoint = "lstrlenA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int lstrlen(IntPtr lpString);

        [DllImport("kernel32", EntryPoint = "RtlMoveMemory", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern void MemCopy(ref IntPtr Dest, ref IntPtr Src, int cb);

        [DllImport("Ws2_32.dll", EntryPoint = "recv", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int recv(int s, byte[] buf, int buflen, int flags);

        /// <summary>
        /// The unsafe overloads take raw pointers, so the caller must pin the buffer for the whole
        /// call.
        /// </summary>
        [DllImport("Ws2_32.dll", EntryPoint = "recvfrom", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern unsafe int recvfrom(int s, byte* buf, int len, int flags, byte[] from, ref int fromlen);

        [DllImport("Ws2_32.dll", EntryPoint = "recv", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern unsafe int recv(int s, byte* buf, int buflen, int flags);

        [DllImport("Ws2_32.dll", EntryPoint = "send", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern unsafe int Send(int s, byte* buf, int buflen, int flags);

        [DllImport("User32.dll", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int SendMessageA(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("Ws2_32.dll", EntryPoint = "send", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int Send(int s, byte[] buf, int buflen, int flags);

        /// <summary>
        /// The byte array overload passes the address of its bytes; the ref int and ref Linger
        /// overloads below pass the address of a value. The caller supplies the byte size.
        /// </summary>
        [DllImport("Ws2_32.dll", EntryPoint = "setsockopt", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int setsockopt(int s, int Level, int optname, byte[] optvalue, int optlen);

        [DllImport("Ws2_32.dll", EntryPoint = "setsockopt", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int setsockopt(int s, int Level, int optname, ref int optvalue, int optlen);

        [DllImport("Ws2_32.dll", EntryPoint = "setsockopt", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int setsockopt(int s, int Level, int optname, ref Linger optvalue, int optlen);

        /// <summary>
        /// The WindowProcHandler delegate becomes the native window procedure. It must stay
        /// referenced for as long as the window can receive messages.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetWindowLongA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int SetWindowLong(int hwnd, int nIndex, WindowProcHandler dwNewLong);

        [DllImport("Ws2_32.dll", EntryPoint = "socket", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int socket(int af, int s_type, int protocol);

        [DllImport("Ws2_32.dll", EntryPoint = "ioctlsocket", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern unsafe int ioctlsocket(int s, int cmd, int* argp);

        [DllImport("Ws2_32.dll", EntryPoint = "WSACreateEvent", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSACreateEvent();

        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WaitForSingleObject(int hHandle, int dwMilliseconds);

        [DllImport("Ws2_32.dll", EntryPoint = "WSACloseEvent", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSACloseEvent(int hEvent);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CloseHandle(int hObject);

        [DllImport("kernel32.dll", EntryPoint = "SetEvent", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int SetEvent(int handle);

        [DllImport("kernel32.dll", EntryPoint = "CreateEventA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CreateEvent(byte[] lpEventAttributes, bool bManualReset, bool bInitialState, char[] lpName);

        [DllImport("Ws2_32.dll", EntryPoint = "WSAWaitForMultipleEvents", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSAWaitForMultipleEvents(int cEvents, int[] lphEvents, bool fWaitAll, int dwTimeout, bool fAlertable);

        [DllImport("Ws2_32.dll", EntryPoint = "WSAEnumNetworkEvents", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSAEnumNetworkEvents(int s, int hEventObject, byte[] lpNetworkEvents);

        /// <summary>
        /// The struct is passed by reference, so the native side gets the address of the fields.
        /// </summary>
        [DllImport("Ws2_32.dll", EntryPoint = "WSAGetOverlappedResult", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool WSAGetOverlappedResult(int s, ref NativeOverlapped AcceptOverlapped, ref int BytesTransferred, bool wait, out int lpdwFlags);

        [DllImport("Ws2_32.dll", EntryPoint = "WSAEventSelect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSAEventSelect(int s, int hEventObject, int lNetworkEvents);

        [DllImport("Ws2_32.dll", EntryPoint = "WSAAsyncSelect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSAAsyncSelect(int s, int hwnd, int wMsg, int lEvent);

        [DllImport("Ws2_32.dll", EntryPoint = "WSACancelBlockingCall", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSACancelBlockingCall();

        [DllImport("Ws2_32.dll", EntryPoint = "WSACleanup", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSACleanup();

        [DllImport("Ws2_32.dll", EntryPoint = "WSAGetLastError", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSAGetLastError();

        [DllImport("Ws2_32.dll", EntryPoint = "WSASetLastError", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSASetLastError(int error);

        [DllImport("Ws2_32.dll", EntryPoint = "WSAIsBlocking", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSAIsBlocking();

        [DllImport("Ws2_32.dll", EntryPoint = "WSAStartup", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WSAStartup(int wVR, ref WSADataType lpWSAD);

        [DllImport("Ws2_32.dll", EntryPoint = "ntohs", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern short ntohs(int netshort);

        [DllImport("winmm", EntryPoint = "PlaySound", SetLastError = true)]
        public static extern int PlaySound(string FileName, IntPtr MustBeNullHandle, int FlagValues);

        public NativeCode()
        {
        }

        /// <summary>
        /// Aborts a managed thread and terminates it.
        /// </summary>
        /// <param name="thread">Thread to abort</param>
        /// <returns>Operation was succeeded or not.</returns>
        public static bool AbortThread(Thread thread)
        {
            int exitCode = 0;
            // Exceptions from Abort are swallowed so that the native termination step is still
            // attempted.
            try
            {
                thread.Abort();
            }
            catch
            {
            }
            // Returns false if the exit code cannot be read or if TerminateThread reports failure
            // (0). Returns true only when both succeed.
            if (GetExitCodeThread(thread.ManagedThreadId, out exitCode))
            {
                if (TerminateThread(thread.ManagedThreadId, exitCode) == 0)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Terminates a native thread and closes its handle.
        /// </summary>
        /// <param name="handle">Thread handle</param>
        /// <returns>Operation was succeeded or not.</returns>
        public static bool AbortThread(int handle)
        {
            int exitCode = 0;
            // Short-circuit order matters: TerminateThread runs only after the exit code is read,
            // and CloseHandle only after termination succeeds.
            return GetExitCodeThread(handle, out exitCode) && (TerminateThread(handle, exitCode) != 0 && CloseHandle(handle) != 0);
        }

        [ComVisible(false)]
        public struct _WSANETWORKEVENTS
        {
            public int lNetworkEvents;
            /// <summary>
            /// Fixed at 10 entries so the marshalled size is constant. There is one slot per event
            /// bit, FD_READ_BIT 0 through the higher FD_ bits.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.I4)]
            public int[] iErrorCode;
        }

        [ComVisible(false)]
        public struct HostEnt
        {
            public int h_name;
            public int h_aliases;
            public short h_addrtype;
            public short h_length;
            public int h_addr_list;
        }

        [ComVisible(false)]
        public struct Linger
        {
            /// <summary>
            /// Two shorts give a 4-byte layout, the size passed to setsockopt and getsockopt for
            /// SO_LINGER.
            /// </summary>
            public short OnOff;
            public short Time;
        }

        [ComVisible(false)]
        public struct NativeOverlapped
        {
            public IntPtr InternalLow;
            public IntPtr InternalHigh;
            public int OffsetLow;
            public int OffsetHigh;
            public IntPtr EventHandle;
        }

        [ComVisible(false)]
        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public IntPtr lpSecurityDescriptor;
            public int bInheritHandle;
        }

        [ComVisible(false)]
        public struct sockaddr
        {
            public short sin_family;
            public short sin_port;
            public int sin_addr;
            /// <summary>
            /// Eight bytes of padding bring the struct to sockaddr_size, 16 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] sin_zero;
        }

        [ComVisible(false)]
        public struct timeval
        {
            private int tv_sec;
            private int tv_usec;
        }

        [ComVisible(false)]
        public struct WSADataType
        {
            public short wVersion;
            public short wHighVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WSA_DescriptionSize)]
            public char[] szDescription;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WSA_SysStatusSize)]
            public char[] szSystemStatus;
            public short iMaxSockets;
            public short iMaxUdpDg;
            public int lpVendorInfo;
        }

        private enum SocketPhase
        {
            Pending = 1,
            Active = 2,
            Closed = 3,
        }
    }
}
