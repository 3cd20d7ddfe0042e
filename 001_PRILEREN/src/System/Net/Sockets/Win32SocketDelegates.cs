namespace System.Net.Sockets
{
    // The handler types the sockets, the socket manager and the readers hand each other.
    public delegate void Win32SocketReceiveHandler(IWin32Socket sender, byte[] data);

    /// <summary>
    /// succeeded tells whether the bytes went out.
    /// </summary>
    public delegate void Win32SocketSendHandler(IWin32Socket sender, bool succeeded);

    public delegate void Win32SocketStateHandler(IWin32Socket sender, Win32SocketState state);

    delegate void Win32AsyncSendHandler(IWin32Socket sock, Win32SocketSendHandler callback, byte[] data);

    /// <summary>
    /// accept is passed by ref so a handler can turn the connection down.
    /// </summary>
    delegate void Win32SocketAcceptHandler(IWin32Socket sender, ref bool accept);

    delegate void Win32SocketHandler(IWin32Socket sender);

    delegate void Win32SocketErrorHandler(IWin32Socket sender, SocketError error);

    /// <summary>
    /// Returns whether the connection was made.
    /// </summary>
    delegate bool Win32SocketConnectHandler(string ip, int port);

    delegate bool Win32SocketDisconnectHandler();

    delegate void SocketAction(IWin32Socket sender);
}

namespace System.Threading
{
    public delegate void Win32ThreadStart(object param);

    delegate void ThreadRoutine(Win32ThreadStart tp);
}

namespace System
{
    public delegate int WindowProcHandler(int hwnd, int msg, int wParam, int lParam);
}
