/*
 * Kinds of bus connection.
 */
namespace lanleLor.Base
{
	/// <summary>
	/// Members take the values 0 to 9 in the order they are listed.
	/// </summary>
	public enum ConnectionType
	{
		IPTunneling,
		IpTunneling,
		IPRouting,
		USB,
		Serial,
		Falcon,
		Ip,
		BusCouplerTest,
		KnxnetIpTunneling,
		KnxnetIpRouting
	}
}
