// Stand-in for the Windows Media Player COM library (WMPLib), which is not on this machine. The
// kiosk only creates the player; it plays its sounds through NAudio.
namespace WMPLib
{
    public class WindowsMediaPlayer
    {
    }
}
