/*
 * Lists the transports a reader link can use: serial port or TCP/IP.
 */
namespace PRILEREN
{
	public enum CommunicationType
	{
		SerialPort,

		Tcp_Ip,
	}
}
