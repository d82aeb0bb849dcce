/*
 * Describes one connection endpoint, whose identity depends on its type. IP tunneling and routing
 * entries match on name, address and port, and every other type on its index alone. GetHashCode
 * uses the same fields as Equals, so equal interfaces hash equally in sets and dictionaries.
 */
using lanleLor.Base.Interfaces;
using System.Diagnostics;

namespace lanleLor.Base
{
	[DebuggerDisplay("Name = {Name}, Address = {Address}")]
	public class ConnectionInterface : IConnectionInterface
	{
		public ushort Port { get; set; }

		public string Name { get; set; }

		public string Address { get; set; }

		public int Index { get; set; }

		public ConnectionType Type { get; set; }

		public bool SecureModeEnabled { get; set; }

		public string ConnectionString { get; set; }

		public override bool Equals(object obj)
		{
			var other = obj as ConnectionInterface;
			// A null argument, or one that is not a ConnectionInterface, makes other null. The
			// comparison of Type with a null nullable then returns false.
			if (Type != other?.Type)
				return false;

			if (Type == ConnectionType.IPTunneling || Type == ConnectionType.IPRouting)
				return other.Name == Name && other.Address == Address && other.Port == Port;

			return other.Index == Index;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = (int)Type;
				if (Type == ConnectionType.IPTunneling || Type == ConnectionType.IPRouting)
				{
					hashCode = (hashCode * 397) ^ Port.GetHashCode();
					hashCode = (hashCode * 397) ^ (Name?.GetHashCode() ?? 0);
					hashCode = (hashCode * 397) ^ (Address?.GetHashCode() ?? 0);
				}
				else
					hashCode = (hashCode * 397) ^ Index;
				return hashCode;
			}
		}

		public override string ToString()
		{
			return Name + " (" + Address + ")";
		}
	}
}
