/*
 * Formats handles and ushorts as 0x-prefixed uppercase hex with at least two digits, e.g. 5 as
 * "0x05" and 0x1A3 as "0x1A3".
 */
using Extension.Elvotix.Communication.Model.Handle;

namespace Extension.Elvotix.Utils
{
    public static class HexUtils
    {
        public static string ConvertToHexString(this FunctionHandle channelHandle)
        {
            return $"0x{((ushort) channelHandle).ToString("X2")}";
        }

        public static string ConvertToHexString(this ushort value)
        {
            return $"0x{value.ToString("X2")}";
        }
    }
}
