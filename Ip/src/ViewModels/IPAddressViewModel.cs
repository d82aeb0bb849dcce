/*
 * An IP address as a list cell: shown as text, sorted by its bytes.
 */
using System;
using System.Linq;
using System.Net;

namespace lanleLor.Ip.ViewModels
{
    public class IPAddressViewModel : IComparable
    {
        public IPAddressViewModel(IPAddress ipAddress)
        {
            IPAddress = ipAddress;
        }

        public IPAddress IPAddress { get; }

        public int CompareTo(object obj)
        {
            var other = (obj as IPAddressViewModel)?.IPAddress;
            if (IPAddress == null || other == null)
            {
                return IPAddress == null ? (other == null ? 0 : -1) : 1;
            }
            var mine = IPAddress.GetAddressBytes();
            var theirs = other.GetAddressBytes();
            for (var i = 0; i < Math.Min(mine.Length, theirs.Length); i++)
            {
                if (mine[i] != theirs[i])
                {
                    return mine[i].CompareTo(theirs[i]);
                }
            }
            // When every shared byte matches, the shorter array sorts first, so a 4-byte IPv4
            // address comes before a 16-byte IPv6 address.
            return mine.Length.CompareTo(theirs.Length);
        }

        public override string ToString()
        {
            // A null address gives an empty cell, not an exception.
            return IPAddress?.ToString() ?? string.Empty;
        }
    }
}
