/*
 * An event interface whose fixed Guid lets COM clients bind to it. Clients receive connect and
 * disconnect notices, plus received data as raw bytes or as text, each tagged with the reader and
 * its id byte.
 */
namespace PRILEREN
{
    using System;
    using System.Runtime.InteropServices;

	[Guid("39E9E928-9181-4ba3-9EB3-9DFDA0E30965")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IReaderManagerEvent
	{
		#region Events

		[DispId(1)]
        void OnConnected(IReader reader);

		[DispId(2)]
        void OnDisconnected(IReader reader);

		[DispId(3)]
        void OnReceviceData(IReader Reader, byte ReaderId, byte[] Data);

		[DispId(4)]
        void OnReceviceText(IReader Reader, byte ReaderId, string Data);

		#endregion
	}
}
