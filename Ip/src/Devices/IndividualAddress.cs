/*
 * A device's KNX individual address "area.line.device" (4 + 4 + 8 bits). Addresses sort by their
 * numeric value.
 */
using System;
using System.Globalization;

namespace lanleLor.Ip.Devices
{
    /// <summary>
    /// The constructor checks the dotted text and packs its three parts into Value with shifts;
    /// ToString unpacks them with shifts and masks, and Equals, GetHashCode and CompareTo look only
    /// at Value.
    /// </summary>
    public class IndividualAddress : IComparable
    {
        public IndividualAddress(string text)
        {
            var parts = (text ?? string.Empty).Split('.');
            // Each part must be bare decimal digits, since NumberStyles.None allows no sign or
            // spaces; area and line stop at 15, device at 255 through the byte range, and null
            // text fails the part count.
            if (parts.Length != 3
                || !byte.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var area) || area > 15
                || !byte.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var line) || line > 15
                || !byte.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out var device))
            {
                throw new FormatException($"'{text}' is not an individual address.");
            }
            // Example: "1.1.20" packs to 4096 + 256 + 20 = 4372.
            Value = (ushort)((area << 12) | (line << 8) | device);
        }

        public ushort Value { get; }

        public override string ToString()
        {
            return $"{Value >> 12}.{(Value >> 8) & 0x0F}.{Value & 0xFF}";
        }

        public override bool Equals(object obj)
        {
            return obj is IndividualAddress other && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value;
        }

        public int CompareTo(object obj)
        {
            return obj is IndividualAddress other ? Value.CompareTo(other.Value) : 1;
        }
    }
}
