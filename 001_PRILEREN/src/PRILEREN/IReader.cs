/*
 * A late-bound COM interface for one reader, exposing its Name and SendData. SendData takes a
 * reader id, a command id, a parameter string and a timeout, and returns a string through an out
 * parameter.
 */
namespace PRILEREN
{
	using System.Net.Sockets;
    using System.Runtime.InteropServices;

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IReader
	{
        #region Functions

		/// <summary>
		/// Under InterfaceIsIDispatch, scripting clients call members by these fixed DispIds, so
		/// renumbering them breaks existing callers.
		/// </summary>
		[DispId(14)]
        bool SendData(byte ReaderId, byte CommandId, string Parameter, out string ReturnValue, int TimeOut);
		
		#endregion

		#region Properties
		
		[DispId(13)]
		string Name { get; }
		
		#endregion
	}
}
