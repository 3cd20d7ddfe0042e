/*
 * Names the states a socket can be in, from not yet created through binding, listening,
 * connecting, connected and disconnected.
 */
namespace System.Net.Sockets
{
	using System.Net.Sockets;
    using System.Runtime.InteropServices;

    [ComVisible(false)] 
    public enum Win32SocketState
    {
        NotCreated,

        Connected,
        
        Disconnected,
        
        Listening,
        
        Accept,
        
        Connecting,

        NotListening,

        BindingSocket
    }
}
