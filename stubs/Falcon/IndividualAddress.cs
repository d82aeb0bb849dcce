// Stand-in for the KNX Falcon SDK (not served): a device's individual address.
using System;
using System.Globalization;

namespace Knx.Falcon
{
    /* A KNX individual address "area.line.device" (4, 4 and 8 bits of one 16-bit value). */
    public class IndividualAddress : IEquatable<IndividualAddress>
    {
        public IndividualAddress(ushort address)
        {
            Address = address;
        }

        public IndividualAddress(string address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            string[] parts = address.Trim().Split('.');
            int area, line, device;
            if (parts.Length != 3
                || !int.TryParse(parts[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out area) || area > 15
                || !int.TryParse(parts[1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out line) || line > 15
                || !int.TryParse(parts[2].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out device) || device > 255)
                throw new FormatException($"'{address}' is not an individual address (area.line.device, 0-15.0-15.0-255).");

            Address = (ushort)((area << 12) | (line << 8) | device);
        }

        public ushort Address { get; }

        public int Area => Address >> 12;

        public int Line => (Address >> 8) & 0x0F;

        public int Device => Address & 0xFF;

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Area, Line, Device);
        }

        public bool Equals(IndividualAddress other)
        {
            return other != null && other.Address == Address;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IndividualAddress);
        }

        public override int GetHashCode()
        {
            return Address;
        }
    }
}
