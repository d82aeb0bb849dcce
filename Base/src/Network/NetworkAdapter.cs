/*
 * A network interface of this machine that is up, with its IPv4 address.
 */
namespace lanleLor.Base.Network
{
	public class NetworkAdapter
	{
		public string Name { get; set; }

		public string IPAddress { get; set; }

		public override string ToString()
		{
			return $"{Name} ({IPAddress})";
		}
	}
}
