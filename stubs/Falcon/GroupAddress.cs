// Stand-in for the KNX Falcon SDK (not served): a group address.
using System;
using System.Globalization;

namespace Knx.Falcon
{
    /* A KNX group address of 16 bits, written "main/middle/sub" (5, 3 and 8 bits), "main/sub"
     * (5 and 11 bits) or as one number; ToString writes it back the way it was given. */
    public class GroupAddress : IEquatable<GroupAddress>
    {
        private readonly int _levels;

        public GroupAddress(string address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            string[] parts = address.Trim().Split('/');
            var values = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out values[i]))
                    throw Invalid(address);
            }

            switch (parts.Length)
            {
                case 3:
                    if (values[0] > 31 || values[1] > 7 || values[2] > 255)
                        throw Invalid(address);
                    Address = (ushort)((values[0] << 11) | (values[1] << 8) | values[2]);
                    break;
                case 2:
                    if (values[0] > 31 || values[1] > 2047)
                        throw Invalid(address);
                    Address = (ushort)((values[0] << 11) | values[1]);
                    break;
                case 1:
                    if (values[0] > ushort.MaxValue)
                        throw Invalid(address);
                    Address = (ushort)values[0];
                    break;
                default:
                    throw Invalid(address);
            }
            _levels = parts.Length;
        }

        public ushort Address { get; }

        public override string ToString()
        {
            switch (_levels)
            {
                case 3:
                    return string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", Address >> 11, (Address >> 8) & 0x07, Address & 0xFF);
                case 2:
                    return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", Address >> 11, Address & 0x07FF);
                default:
                    return Address.ToString(CultureInfo.InvariantCulture);
            }
        }

        public bool Equals(GroupAddress other)
        {
            return other != null && other.Address == Address;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GroupAddress);
        }

        public override int GetHashCode()
        {
            return Address;
        }

        private static FormatException Invalid(string address)
        {
            return new FormatException($"'{address}' is not a group address (main/middle/sub, main/sub or a number).");
        }
    }
}
