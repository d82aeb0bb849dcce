/*
 * Represents one member address of a group. Equality and hash code use only the address and
 * require the exact same runtime type.
 */
using System.Net;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Utils;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class UnicastGroupItemViewModel : ViewModelBase
    {
        public IPAddress IPAddress { get; protected set; }

        public UnicastGroupItemViewModel()
        {
        }

        public UnicastGroupItemViewModel(string ipAddress)
        {
            IPAddress = ipAddress.ExtractIpAddress();
        }

        /// <summary>
        /// Uses the static object.Equals, so two rows whose addresses are both null compare equal.
        /// </summary>
        protected bool Equals(UnicastGroupItemViewModel other)
        {
            return Equals(IPAddress, other.IPAddress);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Because of the exact type check, a placeholder row never equals a plain row, even
            // when the addresses match.
            if (obj.GetType() != GetType()) return false;
            return Equals((UnicastGroupItemViewModel) obj);
        }

        public override int GetHashCode()
        {
            // A null address hashes to 0, which keeps the hash code consistent with equality for
            // null addresses.
            return IPAddress?.GetHashCode() ?? 0;
        }
    }
}
