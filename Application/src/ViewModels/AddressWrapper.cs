/*
 * Splits pipe-separated data lines into an address and a device text, and writes them back out as
 * CSV rows.
 */
using System.Linq;

namespace lanleLor.Application.ViewModels
{
    public class AddressWrapper
    {
        private static readonly char[] SplitChars = { '|' };
        private const string InvalidAddress = "InvalidAddress";

        public string Address { get; }
        public string Device { get; }

        public AddressWrapper(string address, string device)
        {
            Address = address;
            Device = device;
        }

        /// <summary>
        /// The first field becomes the address and all later fields are joined with no separator:
        /// "1/2/3|Dev|A" gives address "1/2/3" and device "DevA".
        /// </summary>
        public static AddressWrapper CreateFromDataString(string s)
        {
            if(!s.Split(SplitChars).Any())
                return new AddressWrapper(InvalidAddress, "");

            string address = s.Split(SplitChars)[0];
            string device = string.Join("", s.Split(SplitChars).Skip(1));
            return new AddressWrapper(address, device);
        }

        /// <summary>
        /// Only the device is quoted and the row ends with a comma, so the example above gives
        /// 1/2/3,"DevA",
        /// </summary>
        public string ToCsvRow()
        {
            return Address + ",\"" + Device + "\",";
        }
    }
}
