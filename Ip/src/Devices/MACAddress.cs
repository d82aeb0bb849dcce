/*
 * A device's hardware address, written as six hexadecimal bytes separated by colons or dashes.
 * Two addresses are equal when their bytes are; the text form uses colons and upper case.
 */
using System;
using System.Globalization;
using System.Linq;

namespace lanleLor.Ip.Devices
{
    public class MACAddress : IComparable
    {
        private readonly byte[] _bytes;

        public MACAddress(string text)
        {
            var parts = (text ?? string.Empty).Trim().Split(':', '-');
            if (parts.Length != 6)
            {
                throw new FormatException($"'{text}' is not a MAC address.");
            }
            _bytes = parts.Select(p => byte.Parse(p, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
        }

        public override string ToString()
        {
            return string.Join(":", _bytes.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
        }

        public override bool Equals(object obj)
        {
            return obj is MACAddress other && _bytes.SequenceEqual(other._bytes);
        }

        public override int GetHashCode()
        {
            return _bytes.Aggregate(17, (hash, b) => hash * 31 + b);
        }

        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(ToString(), obj?.ToString());
        }
    }
}
