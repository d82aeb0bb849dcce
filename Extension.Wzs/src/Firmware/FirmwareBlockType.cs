/*
 * Block types with explicit byte values, so casting to and from byte uses exactly those values.
 */
namespace lanleLor.Wzs.Firmware
{
    /// <summary>
    /// Enumerates possible block types.
    /// </summary>
    public enum FirmwareBlockType : byte
    {
        RecordStart = 0x02,
        Data = 0x00,
        RecordEnd = 0x01,
        Unknown = 0x05
    }
}
