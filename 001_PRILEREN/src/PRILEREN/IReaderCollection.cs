/*
 * A read-only COM view of the readers. Readers can be found by position or by name, and the view
 * offers Count, Contains and IndexOf, each under a fixed DispId for late-bound callers.
 */
namespace PRILEREN
{
    using System.Runtime.InteropServices;

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IReaderCollection
	{
		#region Functions

		[DispId(15)]
		bool Contains(string name);

		[DispId(17)] 
		int IndexOf(Reader reader);

		#endregion
		
		#region Properties

		[DispId(16)]
		int Count { get; }

		[DispId(18)]
		Reader this[int index] { get; }

		[DispId(19)]
		Reader this[string name] { get; }

		#endregion
	}
}
