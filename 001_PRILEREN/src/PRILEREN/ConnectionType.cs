/*
 * Marks whether this side of a link acts as client or server.
 */
namespace PRILEREN
{
	public enum ConnectionType
	{
		Client,

		Server,
	}
}
