/*
 * The COM control surface for the link. Connect (IP address and port) acts as client, Listen
 * (port) acts as server, OpenPort opens a serial port, and Close ends the link. Each reports
 * success as a bool; IsReady, the two mode enums and Readers describe the current state.
 */
namespace PRILEREN
{
    using System.Runtime.InteropServices;

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IReaderManager
	{
        #region Functions

        [DispId(5)]
        bool Connect(string IpAddress, int Port);

        [DispId(6)]
        bool Listen(int Port);

        [DispId(7)]
        bool OpenPort(string ComPortName, int Baudrate);

        [DispId(8)]
        bool Close();

		#endregion

		#region Properties

        [DispId(9)]
        bool IsReady { get; }

		[DispId(10)]
		ConnectionType ConnectionType { get; }

		[DispId(11)]
		CommunicationType CommunicationType { get; }

		[DispId(12)]
		ReaderCollection Readers { get; }

		#endregion
	}
}
