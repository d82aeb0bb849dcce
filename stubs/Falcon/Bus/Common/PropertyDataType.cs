// Stand-in for the KNX Falcon SDK (not served): the data type of an interface object property.
namespace Knx.Bus.Common
{
    /* KNX property data type codes. The program names the same codes under several generations of
     * names; each name carries the code of the type it stands for. */
    public enum PropertyDataType : byte
    {
        UnsignedChar = 0x02,
        PDT_UNSIGNED_CHAR = UnsignedChar,
        PT_UNSIGNED_CHAR = UnsignedChar,
        PDTUnsignedChar = UnsignedChar,
        PropTypeUnsignedByte = UnsignedChar,
        Byte = UnsignedChar,
        UnsignedInt = 0x04,
        UnsignedLong = 0x09,
        ShortCharBlock = 0x0E,
        ARRAY_OF_BYTES = 0x10,
        Generic02 = 0x12,
        Generic04 = 0x14,
        Generic10 = 0x1A,
        PDT_GENERIC_10 = Generic10,
        String = 0x2F,
        Bit1 = 0x32,
        NE_FL = 0x3D
    }
}
