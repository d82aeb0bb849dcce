/*
 * Checks the text of a KNX individual (physical) address: area.line.device, with area and line
 * 0-15 and device 0-255, e.g. "1.1.12". The plain form allows spaces around the parts.
 */
using System.Text.RegularExpressions;

namespace lanleLor.Utils
{
    public static class PhysicalAddressValidator
    {
        private static readonly Regex Address = new Regex(@"^\s*(\d{1,2})\s*\.\s*(\d{1,2})\s*\.\s*(\d{1,3})\s*$");
        private static readonly Regex AddressWithoutSpaces = new Regex(@"^(\d{1,2})\.(\d{1,2})\.(\d{1,3})$");

        public static bool IsPhysicalAddress(string text)
        {
            return IsValid(Address, text);
        }

        public static bool IsPhysicalAddressWithoutSpaces(string text)
        {
            return IsValid(AddressWithoutSpaces, text);
        }

        private static bool IsValid(Regex pattern, string text)
        {
            var match = pattern.Match(text ?? string.Empty);
            return match.Success
                   && int.Parse(match.Groups[1].Value) <= 15
                   && int.Parse(match.Groups[2].Value) <= 15
                   && int.Parse(match.Groups[3].Value) <= 255;
        }
    }
}
